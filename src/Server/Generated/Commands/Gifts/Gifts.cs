using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Gifts
{
    public class ListAsk : Request
    {

        public class onSuccess : List
        {
        }


        new public string cmd = "Gift.listAsk";
    }

    public class List : Response
    {
        public global::Server.Generated.Payload.GiftDescription[] gifts;



        new public string cmd = "Gift.list";
    }

    public class SendAsk : Request
    {
        public string giftId;
        public long count;

        public class onSuccess : SendOk
        {
        }

        public class onError : SendError
        {
        }


        new public string cmd = "Gift.sendAsk";
    }

    public class SendError : Response
    {
        public string giftId;
        public long count;
        public global::Server.Generated.Payload.Purse purse;
        public string text;
        public SendErrorType code;



        new public string cmd = "Gift.sendError";
    }

    public class SendOk : Response
    {
        public string giftId;
        public long count;
        public global::Server.Generated.Payload.Purse giftCost;
        public global::Server.Generated.Payload.Purse purse;



        new public string cmd = "Gift.sendOk";
    }

    public class Sent : Event
    {
        public global::Server.Generated.Payload.Profile player;
        public global::Server.Generated.Payload.Gift gift;



        new public string cmd = "Gift.sent";
    }

    public class GotHuge : Event
    {
        public global::Server.Generated.Payload.Profile player;
        public global::Server.Generated.Payload.Gift gift;
        public global::Server.Generated.Payload.Dealer dealer;



        new public string cmd = "Gift.gotHuge";
    }

}
