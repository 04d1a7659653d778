using System;
using UnityEngine;

namespace nModule.nWeChat.nPlugin
{
    /// <summary>
    /// Shared base for the platform plugins. OnGetAuthCodeOk and OnGetAuthCodeError each turn an
    /// auth result into a single call of LoginFinishedOnce, with an error code and an access code.
    /// </summary>
    public abstract class WeChatPluginBase : MonoBehaviour, IWeChatPlugin
    {
        public event Action<string, string> LoginFinishedOnce;

        public abstract bool IsWeChatInstalled { get; }

        public abstract string WeChatInstallUrl { get; }

        public abstract void Init(string appId);

        public abstract void RequestAccessCode();

        private void OnLoginFinished(string res, string accessCode)
        {
            // 回调包装，避免抛出异常直接影响插件
            if (LoginFinishedOnce != null)
            {
                try
                {
                    LoginFinishedOnce(res, accessCode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                // Clearing the event after it fires makes every subscriber one-shot, and a result
                // with no subscribers is dropped.
                LoginFinishedOnce = null;
            }
        }

        // -----Plugins-------
        public void OnGetAuthCodeOk(string accessCode)
        {
            Debug.Log("[WeChatPlugin] OnGetAuthCodeOk: " + accessCode);
            // A success reports the code "0", which WeChatAPI parses into an ErrCode.
            OnLoginFinished("0", accessCode);

        }

        public void OnGetAuthCodeError(string errorCode)
        {
            Debug.Log("[WeChatPlugin] OnGetAuthCodeError: " + errorCode);
            // An error carries no access code, only the empty string.
            OnLoginFinished(errorCode, string.Empty);
        }
    }

}
