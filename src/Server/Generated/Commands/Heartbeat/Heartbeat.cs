using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Heartbeat
{
    public class Ping : Command
    {

        new public string cmd = "ping";
    }

    public class Pong : Command
    {

        new public string cmd = "pong";
    }

}
