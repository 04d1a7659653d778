using System;
using nModule;
using UnityEngine;

namespace nModule.nWeChat.nPlugin
{
    /// <summary>
    /// Lazily creates one WeChat plugin on a new GameObject and initialises it with the app ID from
    /// a WeChatSettings resource. IsInstalled and InstallUrl fall back to false and empty when
    /// there is no plugin. GetAccessCode subscribes a one-shot handler before asking the plugin for
    /// a code.
    /// </summary>
    public class WeChatAPI
    {
        private static WeChatAPI inst;

        private IWeChatPlugin plugin;

        private WeChatAPI()
        {
            GameObject go = new GameObject("WeChatCallbackReceiver");
            plugin = go.AddComponent<WeChatPluginAndroid>();
            if (plugin != null)
            {
                var settings = Resources.Load<WeChatSettings>("WeChatSettings");
                plugin.Init(settings.AppId);
            }
            else
            {
                GameObject.DestroyImmediate(go);
                UnityEngine.Debug.LogError("[Wechat] Initialization failed!!!");
            }
        }

        public static WeChatAPI Instance
        {
            get { return inst ?? (inst = new WeChatAPI()); }
        }

        public bool IsInstalled
        {
            get
            {
                if (plugin == null)
                {
                    return false;
                }
                return plugin.IsWeChatInstalled;
            }
        }

        public string InstallUrl
        {
            get
            {
                if (plugin == null)
                {
                    return string.Empty;
                }
                return plugin.WeChatInstallUrl;
            }
        }

        public void GetAccessCode(Action<ErrCode, string> result)
        {
            // The plugin clears this event after firing it, so each call's handler runs for one
            // login result only.
            plugin.LoginFinishedOnce += (errorCode, accessCode) =>
            {
                if (result == null)
                {
                    return;
                }

                // The code arrives as text, "0" on success. A non-numeric code throws here,
                // outside the inner try, and is caught by the try in
                // WeChatPluginBase.OnLoginFinished.
                var errCode = (ErrCode)int.Parse(errorCode);
                try
                {
                    result(errCode, accessCode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            };

            plugin.RequestAccessCode();
        }
    }
}
