// Stand-in for UnityEngine.UI.Button (engine UI): onClick, raised by a click while the button is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
			set { m_OnClick = value; }
		}

		/// <summary>Raises onClick; a disabled, inactive or non-interactable button ignores the click.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			Press();
		}

		/// <summary>True when a click now would raise onClick.</summary>
		public bool CanPress()
		{
			return IsActive() && IsInteractable();
		}

		void Press()
		{
			if (!CanPress())
			{
				return;
			}
			onClick.Invoke();
		}
	}
}
