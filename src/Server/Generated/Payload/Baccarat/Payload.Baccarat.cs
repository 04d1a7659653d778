using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload.Baccarat
{
    public class Hand
    {
        public System.String[] cards;
        public System.Int64 points;
    }

    public class HandsState
    {
        public Hand player;
        public Hand banker;
    }

    public class BetState
    {
        public System.Int64 playerWin;
        public System.Int64 bankerWin;
        public System.Int64 tie;
        public System.Int64 playerPair;
        public System.Int64 bankerPair;
    }

    public class BetResult
    {
        public System.Int64 bet;
        public System.Int64 win;
    }

    public class PlayerBetResult
    {
        public System.String playerId;
        public BetState bet;
        public System.Int64 win;
    }

    public class RoundResult
    {
        public System.String roundId;
        public RoundWinnerType winner;
        public System.Boolean playerPair;
        public System.Boolean bankerPair;
    }

    public class GameStats
    {
        public RoundResult[] rounds;
    }

    public class GameStat
    {
        public Stat bet;
        public Stat win;
        public Stat gift;
    }

    public class PlayerStat
    {
        public System.Int64 betTotalCount;
        public System.Int64 betTotalChips;
        public System.Int64 maxBet;
        public System.Int64 winTotalCount;
        public System.Int64 winTotalChips;
        public System.Int64 maxWin;
        public System.Int64 giftCount;
        public System.Int64 giftDiamonds;
        public Gift maxGift;
    }
}
