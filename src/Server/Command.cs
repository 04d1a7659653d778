using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server
{
    [Serializable]
    public class Command
    {
        [JsonIgnore]
        public string cmd;
    }

    [Serializable]
    public class Request : Command
    {
        public string requestId;
    }

    [Serializable]
    public class Response : Command
    {
        public string requestId;
    }

    [Serializable]
    public class Event : Command
    {

    }
}
