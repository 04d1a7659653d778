using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Room
{
    public class LogoutAsk : Request
    {

        public class onSuccess : LogoutOk
        {
        }


        new public string cmd = "Room.logoutAsk";
    }

    public class LogoutOk : Response
    {

        new public string cmd = "Room.logoutOk";
    }

    public class ForceToLobby : Event
    {



        new public string cmd = "Room.forceLogout";
    }

}
