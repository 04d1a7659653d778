/*
 * Yields a value computed on demand by a provider delegate; SetProvider replaces any earlier
 * provider.
 */
using UnityEngine;

namespace nState {
	public class PropProv<T> {
		public delegate T Provider ();
		Provider dProvider;


		public PropProv () {}


		#region IMPLICIT
		public static implicit operator PropProv<T> ( State.Empty value ) {
			return new PropProv<T>();
		}
		#endregion


		public void SetProvider ( Provider provider ) {
			dProvider = provider;
		}

		public T val {
			get {
				var provided = dProvider != null;
				// Without a provider, reading val logs a warning and returns default(T) rather
				// than throwing.
				if (!provided) Debug.LogWarning("No provider. Returning default");
				return provided ? dProvider() : default(T);
			}
		}
	}
}
