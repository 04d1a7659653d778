// Stand-in only (no engine counterpart): the finger of the example and the tests, acting on UI objects as a touch would.
//
// Finger.Click(go): a press, release and click on go. Like the engine's event system, the click
//   goes to the nearest object from go upwards that has an enabled IPointerClickHandler component
//   (Button, Toggle or a script), and every such component there gets OnPointerClick: a Button
//   raises onClick, a Toggle flips isOn (within its ToggleGroup's rules). The press and release go
//   the same way to IPointerDownHandler / IPointerUpHandler. Returns false when go is missing or
//   inactive, or when no component took the click (e.g. only a non-interactable Button).
// Finger.Type(go, text): focuses the InputField on go, replaces its text (onValueChanged, limited
//   by characterLimit and contentType) and ends the edit (onEndEdit). Returns false when go has no
//   active, interactable InputField.
// Finger.Hold(count): count fingers now rest still on the screen (Input.touchCount), until Hold(0)
//   lifts them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public static class Finger
	{
		public static bool Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return false;
			}
			var data = new PointerEventData(EventSystem.current)
			{
				button = PointerEventData.InputButton.Left,
				clickCount = 1
			};

			var pressed = Handlers<IPointerDownHandler>(go, out var downTarget);
			data.pointerPress = downTarget;
			foreach (var h in pressed)
			{
				Run(() => h.OnPointerDown(data));
			}
			foreach (var h in Handlers<IPointerUpHandler>(go, out _))
			{
				Run(() => h.OnPointerUp(data));
			}

			var taken = false;
			foreach (var h in Handlers<IPointerClickHandler>(go, out _))
			{
				taken |= Takes(h);
				Run(() => h.OnPointerClick(data));
			}
			return taken;
		}

		/// <summary>A handler's exception is logged and the other handlers still run, as in the engine.</summary>
		static void Run(System.Action call)
		{
			try
			{
				call();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}

		public static void Hold(int count)
		{
			Input.touchCount = count;
		}

		public static bool Type(GameObject go, string text)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return false;
			}
			var field = go.GetComponent<InputField>();
			if (field == null || !field.IsActive() || !field.IsInteractable())
			{
				return false;
			}
			field.ActivateInputField();
			Run(() => field.text = text);
			Run(field.DeactivateInputField);
			return true;
		}

		/// <summary>Whether a click handler will act on the click now.</summary>
		static bool Takes(IPointerClickHandler handler)
		{
			if (handler is Button button)
			{
				return button.CanPress();
			}
			if (handler is Toggle toggle)
			{
				return toggle.CanToggle();
			}
			return true;
		}

		/// <summary>
		/// The enabled components implementing T on the nearest object from go upwards that has any.
		/// </summary>
		static List<T> Handlers<T>(GameObject go, out GameObject target) where T : class
		{
			var list = new List<T>();
			for (var t = go.transform; t != null; t = t.parent)
			{
				foreach (var c in t.GetComponents<T>())
				{
					var b = c as Behaviour;
					if (b == null || b.enabled)
					{
						list.Add(c);
					}
				}
				if (list.Count > 0)
				{
					target = t.gameObject;
					return list;
				}
			}
			target = null;
			return list;
		}
	}
}
