using System;
using nCore;
using nState;
using UnityEngine;

namespace nModule.nView
{
	/// <summary>
	/// Switches screens: each VIEW.show* trigger sets VIEW.scene (keeping the one before in
	/// scenePrevious) and makes its window the only visible one. Also shows the controls blocker
	/// while VIEW.blockControlls is true.
	/// </summary>
	public class ModuleViewSwitcher : ModuleWithState<State.View>
	{
		/// <summary>
		/// Full-screen object that catches every tap; active while VIEW.blockControlls is true.
		/// </summary>
		public GameObject blocker;

		private State.View.Window WINDOW;

		protected override void OnRegister()
		{
			BindState(STATE.VIEW);
			WINDOW = state.WINDOW;

			state.showLogin.Watch(() => Show(State.Scene.login, WINDOW.login));
			state.showLobby.Watch(() => Show(State.Scene.lobby, WINDOW.lobby));
			state.showBlock.Watch(() => Show(State.Scene.block, WINDOW.block));
			state.showTerms.Watch(() => Show(State.Scene.terms, WINDOW.terms));
			state.showRoom.Watch(ShowRoom);
			state.hideAll.Watch(() => Show(State.Scene.none, null));

			blocker.SetActive(state.blockControlls.val);
			state.blockControlls.Watch(blocker.SetActive);

			Ready(true);
		}

		private void ShowRoom(State.Room room)
		{
			State.View.Window.Room window;
			switch (room)
			{
				case State.Room.Autodeal:
					window = WINDOW.roomAutodeal;
					break;
				case State.Room.Private:
					window = WINDOW.roomPrivate;
					break;
				case State.Room.Tutorial:
					window = WINDOW.roomTutorial;
					break;
				case State.Room.Raffle:
					window = WINDOW.roomRaffle;
					break;
				default:
					window = WINDOW.room;
					break;
			}

			Show(State.Scene.room, window);
		}

		/// <summary>
		/// The active room and the scene are set before any window changes, so scene watchers and
		/// views enabled here already read the new values. Other windows are hidden before the new
		/// one shows.
		/// </summary>
		private void Show(State.Scene scene, State.View.VISIBLE window)
		{
			// Read by the rules button: an empty value means no room is open.
			State.View.Window.Room.roomActive = scene != State.Scene.room ? String.Empty
				: state.showRoom.val == State.Room.Raffle ? "raffle" : "baccarat";

			if (state.scene.val != scene)
			{
				state.scenePrevious.val = state.scene.val;
				state.scene.val = scene;
			}

			// The profile bar shows in the lobby and in rooms only. It is hidden first and shown
			// again after the window, so its OnEnable reads the new scene (exit and stand-up buttons).
			state.PANEL.profile.visible.val = false;

			State.View.VISIBLE[] windows =
			{
				WINDOW.login, WINDOW.terms, WINDOW.lobby, WINDOW.block, WINDOW.room, WINDOW.roomAutodeal,
				WINDOW.roomPrivate, WINDOW.roomTutorial, WINDOW.roomRaffle
			};
			foreach (var other in windows)
			{
				if (other != window)
				{
					other.visible.val = false;
				}
			}

			if (window != null)
			{
				window.visible.val = true;
			}

			if (scene == State.Scene.lobby || scene == State.Scene.room)
			{
				state.PANEL.profile.visible.val = true;
			}
		}
	}
}
