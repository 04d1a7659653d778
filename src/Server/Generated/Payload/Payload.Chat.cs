using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class ChatPerson
    {
        public string nickname;
        public string id;
        public string leagueId;
    }

    public class ChatMessage
    {
        public ChatPerson from;
        public string to;
        public string text;
        public System.Int64 createdAt;
    }

    public class PlayerChatMessage
    {
        public string playerId;
        public ChatMessage message;
    }
}
