using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class BetRange
    {
        public System.Int64 min;
        public System.Int64 max;
    }

    public class Room
    {
        public GameType type;
        public string roomId;
        public System.Int64 startTime;
    }

    public class TranslateObject
    {
        public LangCode lang;
        public string translate;
    }

    public class DealerFan
    {
        public string playerId;
        public string avatarUrl;
    }

    public class PlayerExperienceStatus
    {
        public System.Int64 start;
        public System.Int64 end;
        public string status;
    }

    public class BalanceUpdate
    {
        public string updateId;
        public System.Int64 chipsAdded;
        public System.Int64 diamondsAdded;
    }

    namespace Baccarat
    {
        public class Room : global::Server.Generated.Payload.Room
        {
            public string streamUrl;
            public System.Int64 minBet;
            public System.Int64 maxBet;
            public Dealer dealer;
            public System.Boolean isActive;
            public System.Int64 endTime;
            public DealerFan[] topFans;
        }

        public class PrivateRoom : global::Server.Generated.Payload.Room
        {
            public System.Int64 privateRoomId;
        }

    }
    namespace LuckyStarz
    {
        public class Room : global::Server.Generated.Payload.Room
        {
            public string streamUrl;
            public Dealer dealer;
            public System.Boolean isActive;
            public System.Int64 endTime;
            public System.Single players;
            public DealerFan[] topFans;
            public Raffle[] mainRaffles;
        }

        public class RaffleInfo
        {
            public string id;
            public TranslateObject[] name;
            public TranslateObject[] info;
            public string[] images;
            public System.Single order;
            public System.Int64 availableFrom;
        }

        public class RaffleWinner
        {
            public System.Int64 ticket;
            public Profile profile;
        }

        public class RaffleStatus
        {
            public System.Int64 ticketsLeft;
            public System.Int64 ticketsSold;
            public System.Int64 participators;
            public System.Int64 startAt;
            public System.Int64 endAt;
        }

        public class Raffle
        {
            public RaffleInfo info;
            public RaffleStatus status;
            public RaffleWinner winner;
            public System.Int64 diamondsPerTicket;
            public System.Int64 myTickets;
        }

        public class PlayerTotalRafflingStat
        {
            public System.Single tickets;
            public System.Single raffles;
            public System.Single win;
            public System.Single winTickets;
            public Raffle maxWinRaffle;
            public Raffle lastWinRaffle;
        }

        public class ContactInfo
        {
            public string email;
            public string phoneNumber;
            public string name;
        }

        public class RaffleDescription
        {
            public TranslateObject[] name;
            public TranslateObject[] info;
            public string[] images;
        }
    }
}
