using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BelteNor.Binding
{
	/// <summary>
	/// A component whose [Bindable] properties announce their changes by name. Binders (text,
	/// image, active-flag... components) subscribe to PropertyChanged and receive the property's
	/// name and new value. Awake and OnEnable are left to subclasses.
	/// </summary>
	public abstract class PropertyBindableBehaviourBase : MonoBehaviour
	{
		/// <summary>
		/// Raised with the property name and its current value.
		/// </summary>
		public event Action<string, object> PropertyChanged;

		private Dictionary<string, PropertyInfo> bindables;

		protected void RaisePropertyChanged(string name)
		{
			MakeBindReady();

			if (PropertyChanged == null)
			{
				return;
			}

			PropertyInfo property;
			var value = bindables.TryGetValue(name, out property) ? property.GetValue(this, null) : null;
			PropertyChanged(name, value);
		}

		/// <summary>
		/// Republishes every bindable property, so binders show the current values.
		/// </summary>
		public void RebindAll()
		{
			MakeBindReady();

			foreach (var name in bindables.Keys)
			{
				RaisePropertyChanged(name);
			}
		}

		public void MakeBindReadyAndRebindAll()
		{
			MakeBindReady();
			RebindAll();
		}

		private void MakeBindReady()
		{
			if (bindables != null)
			{
				return;
			}

			bindables = new Dictionary<string, PropertyInfo>();
			// Walks the hierarchy so private properties of every class level are found.
			for (var type = GetType(); type != null && type != typeof(PropertyBindableBehaviourBase); type = type.BaseType)
			{
				var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				foreach (var property in type.GetProperties(flags))
				{
					if (property.CanRead && property.IsDefined(typeof(BindableAttribute), true) && !bindables.ContainsKey(property.Name))
					{
						bindables.Add(property.Name, property);
					}
				}
			}
		}
	}
}
