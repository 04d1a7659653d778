using nState;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
	/// <summary>
	/// Login screen: one part per login phase (loading, sign-in buttons, retry). The buttons only
	/// fire the WINDOW.login click triggers; ModuleConnection does the rest.
	/// </summary>
	public class ModuleWindowLogin : ModuleVisible<State.View.Window.Login>
	{
		public GameObject partLoading;
		public GameObject partLogin;
		public GameObject partRetry;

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
			partLoading.SetActive(phase == State.LoginPhase.LOADING);
			partLogin.SetActive(phase == State.LoginPhase.LOGIN);
			partRetry.SetActive(phase == State.LoginPhase.CONNECTING_RETRY);
		}
	}
}
