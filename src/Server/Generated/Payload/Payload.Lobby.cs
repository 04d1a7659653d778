using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class RoomList
    {
        public RoomInfo[] rooms;
    }

    public class RoomInfo
    {
        public RoomType type;
        public Room room;
    }
}
