// Stand-in for UnityEngine.UI.Scrollbar (engine UI): value and handle size in 0..1, with onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		float m_Value;
		float m_Size = 0.2f;

		ScrollEvent m_OnValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollEvent()); }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Clamped to 0..1; onValueChanged runs when it changes.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				var v = Mathf.Clamp01(value);
				if (v == m_Value)
				{
					return;
				}
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}

		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}
	}
}
