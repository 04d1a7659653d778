using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class Announcement
    {
        public string id;
        public System.Int64 startTime;
        public System.Int64 endTime;
        public string title;
        public string img;
        public string btnTitle;
        public string data;
    }
}
