using System.Reflection;
using nState;

namespace nModule.nView
{
	/// <summary>
	/// A room screen: the parent of the room's panels. The variant picks the window state it binds
	/// ("autodeal", "private", "tutorial", "raffle"; anything else the dealer room). Each time it
	/// shows, it shows the panels it holds, so a new room starts seated with every panel in view.
	/// </summary>
	public class ModuleWindowRoom : ModuleVisible<State.View.Window.Room>
	{
		protected override void OnRegister()
		{
			switch (variant)
			{
				case "autodeal":
					BindState(STATE.VIEW.WINDOW.roomAutodeal);
					break;
				case "private":
					BindState(STATE.VIEW.WINDOW.roomPrivate);
					break;
				case "tutorial":
					BindState(STATE.VIEW.WINDOW.roomTutorial);
					break;
				case "raffle":
					BindState(STATE.VIEW.WINDOW.roomRaffle);
					break;
				default:
					BindState(STATE.VIEW.WINDOW.room);
					break;
			}

			state.visible.Watch(visible =>
			{
				if (visible)
				{
					ShowPanels();
				}
			});

			Ready(false);
		}

		/// <summary>
		/// Sets visible on the panel state of every module below this window.
		/// </summary>
		private void ShowPanels()
		{
			foreach (var module in GetComponentsInChildren<nCore.Module>(true))
			{
				if (module != this)
				{
					var view = ViewStateOf(module);
					// Panels only: a dialog placed below the window still waits for its own show.
					if (view != null && view.GetType().DeclaringType == typeof(State.View.Panel))
					{
						view.visible.val = true;
					}
				}
			}
		}

		/// <summary>
		/// The state a module bound (ModuleWithState.state), if it is a view state.
		/// </summary>
		private static State.View.VISIBLE ViewStateOf(nCore.Module module)
		{
			for (var type = module.GetType(); type != null; type = type.BaseType)
			{
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(nCore.ModuleWithState<>))
				{
					var field = type.GetField("state", BindingFlags.Instance | BindingFlags.NonPublic);
					return field.GetValue(module) as State.View.VISIBLE;
				}
			}

			return null;
		}
	}
}
