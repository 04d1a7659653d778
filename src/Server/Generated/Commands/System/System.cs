using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.System
{
    public class GetTime : Request
    {

        public class onSuccess : Time
        {
        }


        new public string cmd = "System.getTime";
    }

    public class Time : Response
    {
        public long time;



        new public string cmd = "System.time";
    }

    public class Maintenance : Event
    {
        public long start;
        public long duration;



        new public string cmd = "System.maintenance";
    }

    public class DealerProfileAsk : Request
    {
        public string dealerId;

        public class onSuccess : DealerProfileOk
        {
        }

        public class onError : DealerProfileError
        {
        }


        new public string cmd = "System.dealerProfileAsk";
    }

    public class DealerProfileOk : Response
    {
        public global::Server.Generated.Payload.Dealer dealer;
        public string[] photo;
        public long nextShiftAt;
        public bool isLive;
        public long livePlayersCount;
        public global::Server.Generated.Payload.Gift maxGift;
        public global::Server.Generated.Payload.Gift lastGift;
        public long diamondsEarned;
        public global::Server.Generated.Payload.DiamondSpender[] topFans;
        public long maxShiftWin;
        public long handsPlayed;
        public long winChipsTotal;
        public global::Server.Generated.Payload.ChipsWinner[] topWinners;
        public bool subscribed;



        new public string cmd = "System.dealerProfileOk";
    }

    public class DealerProfileError : Response
    {
        public string text;
        public DealerProfileErrorType code;



        new public string cmd = "System.dealerProfileError";
    }

}
