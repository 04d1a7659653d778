using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Lobby
{
    public class RoomListAsk : Request
    {

        public class onSuccess : RoomList
        {
        }


        new public string cmd = "Lobby.roomListAsk";
    }

    public class RoomList : Event
    {
        public global::Server.Generated.Payload.RoomList rooms;



        new public string cmd = "Lobby.roomList";
    }

    public class RoomEnterAsk : Request
    {
        public string roomId;
        public string password;

        public class onSuccess : RoomEnterOk
        {
        }

        public class onError : RoomEnterError
        {
        }


        new public string cmd = "Lobby.roomEnterAsk";
    }

    public class RoomEnterOk : Response
    {
        public string roomId;
        public global::Server.Generated.Payload.PlayerChatMessage[] recentChatMessages;



        new public string cmd = "Lobby.roomEnterOk";
    }

    public class RoomEnterError : Response
    {
        public string roomId;
        public string text;
        public RoomEnterErrorType code;



        new public string cmd = "Lobby.roomEnterError";
    }

    public class CreatePrivateRoomAsk : Request
    {
        public string password;

        public class onSuccess : CreatePrivateRoomOk
        {
        }

        public class onError : CreatePrivateRoomError
        {
        }


        new public string cmd = "Lobby.createPrivateRoomAsk";
    }

    public class CreatePrivateRoomError : Response
    {
        public string text;
        public CreatePrivateRoomErrorType code;



        new public string cmd = "Lobby.createPrivateRoomError";
    }

    public class CreatePrivateRoomOk : Response
    {
        public global::Server.Generated.Payload.Baccarat.PrivateRoom room;



        new public string cmd = "Lobby.createPrivateRoomOk";
    }

}
