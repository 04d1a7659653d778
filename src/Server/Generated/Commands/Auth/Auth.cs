using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Auth
{
    public class Auth : Request
    {
        public string appVersion;
        public float authVersion;
        public string deviceId;
        public string sessionId;
        public bool force;
        public string fbToken;
        public global::Server.Generated.Payload.DeviceData deviceData;

        public class onSuccess : AuthOk
        {
        }

        public class onError : Error
        {
        }

        public class onNeedLogin : NeedLogin
        {
        }

        public class onMoreSession : MoreSessions
        {
        }


        new public string cmd = "Auth.auth";
    }

    public class AuthOk : Response
    {
        public long curTimestamp;
        public string sessionId;
        public string profileId;
        public string weChatToken;
        public long profileCreatedAt;
        public bool noAnalytic;
        public bool finishTutorial;
        public string ver;
        public string authType;



        new public string cmd = "Auth.authOk";
    }

    public class NeedLogin : Response
    {

        new public string cmd = "Auth.needLogin";
    }

    public class MoreSessions : Response
    {
        public string[] sessionNames;



        new public string cmd = "Auth.moreSessions";
    }

    public class ForceUpdate : Response
    {
        public string updateUrl;



        new public string cmd = "Auth.forceUpdate";
    }

    public class Error : Response
    {
        public ErrorType code;



        new public string cmd = "Auth.error";
    }

    public class Login : Request
    {
        public string deviceId;
        public bool forceOverride;
        public bool overrideGuest;
        public global::Server.Generated.Payload.LoginData loginData;

        public class onSuccess : LoginOk
        {
        }

        public class onError : LoginError
        {
        }

        public class onNeedOverride : LoginNeedOverride
        {
        }


        new public string cmd = "Auth.login";
    }

    public class LoginOk : Response
    {
        public string sessionId;
        public string weChatId;
        public bool isNewUser;



        new public string cmd = "Auth.loginOk";
    }

    public class LoginNeedOverride : Response
    {

        new public string cmd = "Auth.loginNeedOverride";
    }

    public class LoginError : Response
    {
        public string text;
        public LoginErrorType code;



        new public string cmd = "Auth.loginError";
    }

    public class LogoutByUser : Request
    {


        public class onSuccess : LogoutByUserOk
        {
        }


        new public string cmd = "Auth.logoutByUser";
    }

    public class LogoutByUserOk : Response
    {

        new public string cmd = "Auth.logoutByUserOk";
    }

    public class ForceLogout : Event
    {
        public LogoutReasonEnum reason;
        public string text;



        new public string cmd = "Auth.forceLogout";
    }

}
