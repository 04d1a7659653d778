// Stand-in for UnityEngine.EventSystems.UIBehaviour (engine UI): base of the UI components, with overridable engine messages.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// The engine calls these messages by name; they are protected virtual so UI components can
	/// extend them and always call the base.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>True while the component is enabled and its object active in the hierarchy.</summary>
		public virtual bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}
	}
}
