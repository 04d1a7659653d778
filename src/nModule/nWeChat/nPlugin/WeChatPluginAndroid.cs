using UnityEngine;

namespace nModule.nWeChat.nPlugin
{
    /// <summary>
    /// Android side of the WeChat plugin. It forwards each call to a Java object created in Init,
    /// which must run before any other member.
    /// </summary>
    public class WeChatPluginAndroid : WeChatPluginBase
    {
        private AndroidJavaObject plugin;

        public override void Init(string appId)
        {
            plugin = new AndroidJavaObject("com.pink.baccarat.WeChatPlugin");
            plugin.Call("Init", appId, name);
        }

        public override void RequestAccessCode()
        {
            plugin.Call("SendAuthRequest");
        }

        public override bool IsWeChatInstalled
        {
            get
            {
                return plugin.Call<bool>("IsWeChatInstalled");
            }
        }

        public override string WeChatInstallUrl
        {
            // Always empty on Android, so WeChatAPI.InstallUrl returns empty here.
            get { return string.Empty; }
        }
    }
}
