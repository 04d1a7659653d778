// Stand-in for UnityEngine.UI.Slider (engine UI): value within minValue..maxValue (whole numbers if asked), with onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_MinValue;
		float m_MaxValue = 1f;
		bool m_WholeNumbers;
		float m_Value;

		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Changing a bound re-clamps the value, raising onValueChanged if that moves it.</summary>
		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				if (m_MinValue == value)
				{
					return;
				}
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				if (m_MaxValue == value)
				{
					return;
				}
				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				if (m_WholeNumbers == value)
				{
					return;
				}
				m_WholeNumbers = value;
				Set(m_Value);
			}
		}

		public float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		void Set(float input)
		{
			// Below min gives min, otherwise above max gives max (an inverted range favours min).
			var v = input < m_MinValue ? m_MinValue : (input > m_MaxValue ? m_MaxValue : input);
			if (m_WholeNumbers)
			{
				v = Mathf.Round(v);
			}
			if (v == m_Value)
			{
				return;
			}
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}
}
