// Stand-in for UnityEngine.UI.ToggleGroup (engine UI): at most one of its active toggles is on, at least one unless allowSwitchOff.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		readonly List<Toggle> toggles = new List<Toggle>();

		protected override void Start()
		{
			EnsureValidState();
			base.Start();
		}

		protected override void OnEnable()
		{
			EnsureValidState();
			base.OnEnable();
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!toggles.Contains(toggle))
			{
				toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			toggles.Remove(toggle);
		}

		/// <summary>Turns every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in toggles.ToArray())
			{
				if (t == toggle)
				{
					continue;
				}
				t.isOn = false;
			}
		}

		public bool AnyTogglesOn()
		{
			return toggles.Any(t => t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return toggles.Where(t => t.isOn).ToArray();
		}

		/// <summary>Turns every toggle off, even when the group does not allow switching off.</summary>
		public void SetAllTogglesOff()
		{
			var old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (var t in toggles.ToArray())
			{
				t.isOn = false;
			}
			allowSwitchOff = old;
		}

		/// <summary>
		/// Without allowSwitchOff and with no toggle on, the first toggle is turned on; with several
		/// on, only the first stays on.
		/// </summary>
		public void EnsureValidState()
		{
			if (!allowSwitchOff && !AnyTogglesOn() && toggles.Count != 0)
			{
				toggles[0].isOn = true;
				NotifyToggleOn(toggles[0]);
			}
			var on = toggles.Where(t => t.isOn).ToList();
			if (on.Count > 1)
			{
				var first = on[0];
				foreach (var t in on)
				{
					if (t != first)
					{
						t.isOn = false;
					}
				}
			}
		}
	}
}
