// Stand-in for UnityEngine.UI.InputField (engine UI): the edited text with its limits, focus and the change / end-of-edit events; there is no keyboard.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		/// <summary>The label that shows the text; it follows every change.</summary>
		public Text textComponent;

		/// <summary>The most characters kept; 0 means no limit.</summary>
		public int characterLimit;

		public ContentType contentType = ContentType.Standard;
		public TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default;

		string m_Text = string.Empty;
		int m_FocusPosition;

		OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); }
			set { m_OnValueChanged = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); }
			set { m_OnEndEdit = value; }
		}

		/// <summary>True between ActivateInputField (or selection) and the end of the edit.</summary>
		[field: NonSerialized]
		public bool isFocused { get; private set; }

		/// <summary>
		/// Setting it keeps only the characters the content type accepts, up to characterLimit, shows
		/// the result in textComponent and raises onValueChanged when it changed.
		/// </summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				var accepted = Validate(value ?? string.Empty);
				if (accepted == m_Text)
				{
					return;
				}
				m_Text = accepted;
				m_FocusPosition = Mathf.Min(m_FocusPosition, m_Text.Length);
				UpdateLabel();
				onValueChanged.Invoke(m_Text);
			}
		}

		/// <summary>The caret (selection end), kept within the text.</summary>
		public int selectionFocusPosition
		{
			get { return m_FocusPosition; }
			set { m_FocusPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		}

		string Validate(string value)
		{
			var sb = new StringBuilder();
			foreach (var c in value)
			{
				if (characterLimit > 0 && sb.Length >= characterLimit)
				{
					break;
				}
				if (Accepts(sb, c))
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		bool Accepts(StringBuilder sofar, char c)
		{
			switch (contentType)
			{
				case ContentType.IntegerNumber:
					return char.IsDigit(c) || (c == '-' && sofar.Length == 0);
				case ContentType.Pin:
					return char.IsDigit(c);
				case ContentType.DecimalNumber:
					return char.IsDigit(c) || (c == '-' && sofar.Length == 0) || (c == '.' && sofar.ToString().IndexOf('.') < 0);
				case ContentType.Alphanumeric:
					return char.IsLetterOrDigit(c);
				default:
					// A single-line field takes no line breaks.
					return c != '\n' && c != '\r';
			}
		}

		void UpdateLabel()
		{
			if (textComponent != null)
			{
				textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin
					? new string('*', m_Text.Length)
					: m_Text;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			// Losing the object ends the edit without the end-of-edit event, as in the engine.
			isFocused = false;
			base.OnDisable();
		}

		/// <summary>Focuses the field for typing when it is active and interactable.</summary>
		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isFocused = true;
			m_FocusPosition = m_Text.Length;
		}

		/// <summary>Ends the edit: raises onEndEdit with the text when the field had focus.</summary>
		public void DeactivateInputField()
		{
			if (!isFocused)
			{
				return;
			}
			isFocused = false;
			onEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public override void Select()
		{
			base.Select();
			// Without an event system the field focuses itself.
			if (EventSystem.current == null)
			{
				ActivateInputField();
			}
		}
	}
}
