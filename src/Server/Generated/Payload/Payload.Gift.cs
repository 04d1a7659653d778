using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class GiftView
    {
        public string smallImg;
        public string mediumImg;
        public string bigImg;
        public string profileImg;
    }

    public class GiftDescription
    {
        public string id;
        public System.Int64 diamonds;
        public GiftView view;
    }

    public class Gift
    {
        public string id;
        public System.Int64 count;
        public System.Int64 diamonds;
        public GiftView view;
    }

    public class PlayerGift
    {
        public Profile player;
        public Gift gift;
    }

    public class DiamondSpender
    {
        public Profile player;
        public System.Int64 diamonds;
    }

    public class ChipsWinner
    {
        public Profile player;
        public System.Int64 win;
    }

    public class Stat
    {
        public System.Int64 count;
        public Purse purse;
    }
}
