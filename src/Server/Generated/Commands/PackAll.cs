using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands
{
    public class PackAll : Command
    {
        public string[] data;



        new public string cmd = "Pack.all";
    }



}
