using nState;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
	/// <summary>
	/// Login screen: per login phase it shows the loading mark (LOADING), the sign-in buttons
	/// (LOGIN) or the retry button (CONNECTING_RETRY). The buttons only fire the WINDOW.login click
	/// triggers; ModuleConnection does the rest.
	/// </summary>
	public class ModuleWindowLogin : ModuleVisible<State.View.Window.Login>
	{
		public GameObject loading;

		public Button btnGuest;
		public Button btnFacebook;
		public Button btnWeChat;
		public Button btnRetry;

		protected override void OnRegister()
		{
			BindState(STATE.VIEW.WINDOW.login);

			btnGuest.onClick.AddListener(state.clickGuest.Trigger);
			btnFacebook.onClick.AddListener(state.clickFacebook.Trigger);
			btnWeChat.onClick.AddListener(state.clickWeChat.Trigger);
			btnRetry.onClick.AddListener(state.clickRetry.Trigger);

			state.phase.Watch(true, ShowPhase);

			Ready(false);
		}

		private void ShowPhase(State.LoginPhase phase)
		{
			var login = phase == State.LoginPhase.LOGIN;
			loading.SetActive(phase == State.LoginPhase.LOADING);
			btnGuest.gameObject.SetActive(login);
			btnFacebook.gameObject.SetActive(login);
			btnWeChat.gameObject.SetActive(login);
			btnRetry.gameObject.SetActive(phase == State.LoginPhase.CONNECTING_RETRY);
		}
	}
}
