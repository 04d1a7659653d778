using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class LeaderBoardLeague
    {
        public string id;
        public string name;
        public System.Int64 minScore;
        public System.Int64 maxScore;
        public BetRange betRange;
    }

    public class LeaderBoardEntry
    {
        public string playerId;
        public string nickname;
        public string avatarUrl;
        public System.Int64 rank;
        public System.Int64 score;
        public System.Int64 totalBetChips;
        public System.Int64 totalGiftDiamonds;
    }
}
