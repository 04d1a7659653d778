using System;
using nCore;
using nModule.nView.nPopups;
using nModule.nWeChat.nPlugin;
using nState;
using UnityEngine;

namespace nModule.nWeChat
{
	/// <summary>
	/// WeChat sign-in for the rest of the game, over the WeChat plugin. Publishes itself as
	/// STATE.wechat.module and answers STATE.wechat.installWeChat with the install prompt.
	/// </summary>
	public class ModuleWechat : ModuleWithState<State.Wechat>
	{
		protected override void OnRegister()
		{
			BindState(STATE.wechat);
			state.module = this;
			state.installWeChat.Watch(() => PopupApi.ShowInstallWeChat());
			Ready(true);
		}

		/// <summary>
		/// The plugin exists only on Android; everywhere else WeChat counts as not installed.
		/// </summary>
		public bool isInstalled
		{
			get { return Application.platform == RuntimePlatform.Android && WeChatAPI.Instance.IsInstalled; }
		}

		/// <summary>
		/// Asks WeChat for an access code. onResult gets ERR_OK and the code on success, otherwise
		/// the error and an empty code. Check isInstalled first.
		/// </summary>
		public void Login(Action<ErrCode, string> onResult)
		{
			WeChatAPI.Instance.GetAccessCode(onResult);
		}
	}
}
