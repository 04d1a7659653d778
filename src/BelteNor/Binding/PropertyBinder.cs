using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace BelteNor.Binding
{
	/// <summary>
	/// A prefab's link from one bindable property of source to a piece of the UI, set in the
	/// inspector. The target shows the value by its kind: a Text or InputField its text (an input
	/// also writes what is typed back to the property), an Image its sprite, a Slider its value, a
	/// RectTransform a Vector2 as its size; a bool makes a Selectable interactable or a GameObject
	/// active (inverted with invert); an Enum makes a GameObject active while it equals match.
	/// The binder listens while enabled and reads the current value whenever it is enabled.
	/// </summary>
	public class PropertyBinder : MonoBehaviour
	{
		public PropertyBindableBehaviourBase source;
		public string property;
		public UnityEngine.Object target;
		public bool invert;
		public string match;

		bool inputHooked;

		void OnEnable()
		{
			source.PropertyChanged += OnPropertyChanged;
			var input = target as InputField;
			if (input != null && !inputHooked)
			{
				inputHooked = true;
				input.onValueChanged.AddListener(OnInput);
			}
			Show(Property().GetValue(source, null));
		}

		void OnDisable()
		{
			source.PropertyChanged -= OnPropertyChanged;
		}

		PropertyInfo Property()
		{
			return source.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		void OnPropertyChanged(string name, object value)
		{
			if (name == property)
			{
				Show(value);
			}
		}

		void OnInput(string text)
		{
			var p = Property();
			if (p.CanWrite && !Equals(p.GetValue(source, null), text))
			{
				p.SetValue(source, text, null);
			}
		}

		void Show(object value)
		{
			if (value is bool)
			{
				var on = (bool)value != invert;
				if (target is Selectable)
				{
					((Selectable)target).interactable = on;
				}
				else
				{
					GameObjectOf(target).SetActive(on);
				}
			}
			else if (value is Enum || (match != null && value == null))
			{
				GameObjectOf(target).SetActive((value != null && value.ToString() == match) != invert);
			}
			else if (target is InputField)
			{
				var text = value as string ?? string.Empty;
				if (((InputField)target).text != text)
				{
					((InputField)target).text = text;
				}
			}
			else if (target is Text)
			{
				((Text)target).text = value != null ? value.ToString() : string.Empty;
			}
			else if (target is Image)
			{
				((Image)target).sprite = value as Sprite;
			}
			else if (target is Slider && value is float)
			{
				((Slider)target).value = (float)value;
			}
			else if (target is RectTransform && value is Vector2)
			{
				((RectTransform)target).sizeDelta = (Vector2)value;
			}
		}

		static GameObject GameObjectOf(UnityEngine.Object o)
		{
			return o as GameObject ?? ((Component)o).gameObject;
		}
	}
}
