using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class DealerDescription
    {
        public string en;
        public string ru;
        public string cn;
        public string tw;
    }

    public class Dealer
    {
        public string dealerId;
        public string photoUrl;
        public string thumbnailUrl;
        public string facebookUrl;
        public string instagramUrl;
        public string lang;
        public string name;
        public DealerDescription description;
    }

    public class DeviceData
    {
        public string device_id;
        public string created_at;
        public string first_session_at;
        public string last_synced_at;
        public string ip;
        public string advertising_id;
        public string analytic_uid;
        public string gamecenter_uid;
        public string push_token;
        public string device_tzoffset;
        public string device_model;
        public string os;
        public string os_version;
        public string store;
        public string store_country;
        public string store_locale;
        public string language;
        public string app_ver;
        public string connection_type;
    }

    public class LoginData
    {
        public LoginType type;
        public string facebookToken;
        public string weChatToken;
        public string loginName;
        public string password;
    }
}
