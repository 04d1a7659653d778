using UnityEngine;
using System;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Payload
{
    public class Profile
    {
        public string id;
        public string nickname;
        public string avatarUrl;
        public System.Int64 numberId;
        public string leagueId;
    }

    public class Purse
    {
        public System.Int64 chips;
        public System.Int64 diamonds;
    }

    public class Player
    {
        public Profile profile;
        public Purse purse;
        public System.Int64 createdAt;
    }

    public class FacebookFriend
    {
        public string facebookId;
        public Purse purse;
    }

    public class DailyBonusStatus
    {
        public System.Int64 currentDay;
        public System.Boolean[] cycleDayStatus;
        public System.Int64 consecutiveDays;
        public System.Boolean available;
        public System.Int64 nextBonusTime;
        public Purse[] dayBonuses;
        public System.Boolean additionalBonusAvailable;
        public Purse additionalBonus;
    }

    public class BonusStatus
    {
        public Purse bonus;
        public System.Int64 repeatEvery;
        public System.Int64 availableUntil;
    }
}
