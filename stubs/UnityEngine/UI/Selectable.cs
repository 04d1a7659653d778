// Stand-in for UnityEngine.UI.Selectable (engine UI): the interactable state shared by buttons, toggles, fields and sliders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		bool m_Interactable = true;

		// Not a public field: filling a new component's references must not invent a target.
		Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}
				m_Interactable = value;
				// A selection that can no longer be used is dropped, as the engine does.
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
		}

		/// <summary>The graphic the transitions act on; by default the Graphic on the same object.</summary>
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		/// <summary>targetGraphic as an Image.</summary>
		public Image image
		{
			get
			{
				if (m_TargetGraphic == null)
				{
					m_TargetGraphic = GetComponent<Graphic>();
				}
				return m_TargetGraphic as Image;
			}
			set { m_TargetGraphic = value; }
		}

		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null)
			{
				m_TargetGraphic = GetComponent<Graphic>();
			}
		}

		/// <summary>The interactable flag (canvas groups never turn interaction off here).</summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		public virtual void Select()
		{
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}
}
