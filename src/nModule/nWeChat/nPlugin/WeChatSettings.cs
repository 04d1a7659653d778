/*
 * Asset holding the WeChat app ID, which WeChatAPI loads from Resources under the name
 * WeChatSettings.
 */
using UnityEngine;

namespace nModule.nWeChat.nPlugin
{
    public class WeChatSettings : ScriptableObject
    {
        [SerializeField]
        private string _appID;
        
        public string AppId
        {
            get { return _appID; }
        }


    }


}
