/*
 * iOS side of the WeChat plugin. It calls native functions linked into the app itself, as the
 * "__Internal" import marks, and passes this GameObject's name to the native init.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace nModule.nWeChat.nPlugin
{
    public class WeChatPluginIOS : WeChatPluginBase
    {
        [DllImport("__Internal")]
        private static extern void weChatInit(string appId, string goName);

        [DllImport("__Internal")]
        private static extern void weChatSendAuthRequest();

        [DllImport("__Internal")]
        private static extern bool weChatInstalled();

        [DllImport("__Internal")]
        private static extern string weChatInstallUrl();

        public override void Init(string appId)
        {
            weChatInit(appId, name);
        }

        public override void RequestAccessCode()
        {
            weChatSendAuthRequest();
        }

        public override bool IsWeChatInstalled
        {
            get { return weChatInstalled(); }
        }

        public override string WeChatInstallUrl
        {
            // Unlike Android, which always returns empty, the install URL here comes from native
            // code.
            get { return weChatInstallUrl(); }
        }
    }
}
