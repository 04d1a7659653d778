// Stand-in for UnityEngine.UI.Toggle (engine UI): isOn with onValueChanged, switched by a click and kept consistent with its ToggleGroup.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		/// <summary>The checkmark; it is shown while isOn.</summary>
		public Graphic graphic;

		bool m_IsOn;

		// Not a public field: filling a new component's references must not invent a group.
		ToggleGroup m_Group;

		ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new ToggleEvent()); }
			set { m_OnValueChanged = value; }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value); }
		}

		/// <summary>
		/// Joining a group while on turns the group's other toggles off. An inactive toggle joins when
		/// it is enabled.
		/// </summary>
		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		// The group this toggle is registered in: its group while the toggle is active, else none.
		[NonSerialized]
		ToggleGroup registeredIn;

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (registeredIn != null)
			{
				registeredIn.UnregisterToggle(this);
				registeredIn = null;
			}
			if (setMemberValue)
			{
				m_Group = newGroup;
			}
			if (newGroup != null && IsActive())
			{
				registeredIn = newGroup;
				newGroup.RegisterToggle(this);
				if (m_IsOn)
				{
					newGroup.NotifyToggleOn(this);
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
			ShowGraphic();
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		protected override void OnDestroy()
		{
			if (registeredIn != null)
			{
				registeredIn.UnregisterToggle(this);
				registeredIn = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// A toggle of a group that does not allow switching off stays on when it is the group's only
		/// one on; the callback still runs, with the value it keeps.
		/// </summary>
		void Set(bool value)
		{
			if (m_IsOn == value)
			{
				return;
			}
			m_IsOn = value;
			if (registeredIn != null && registeredIn.IsActive() && IsActive())
			{
				if (m_IsOn || (!registeredIn.AnyTogglesOn() && !registeredIn.allowSwitchOff))
				{
					m_IsOn = true;
					registeredIn.NotifyToggleOn(this);
				}
			}
			ShowGraphic();
			onValueChanged.Invoke(m_IsOn);
		}

		void ShowGraphic()
		{
			if (graphic != null)
			{
				graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
			}
		}

		/// <summary>Flips isOn; an inactive or non-interactable toggle ignores the click.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (!CanToggle())
			{
				return;
			}
			isOn = !isOn;
		}

		/// <summary>True when a click now would flip the toggle.</summary>
		public bool CanToggle()
		{
			return IsActive() && IsInteractable();
		}
	}
}
