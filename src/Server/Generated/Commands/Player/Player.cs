using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Player
{
    public class State : Event
    {
        public global::Server.Generated.Payload.Profile profile;
        public global::Server.Generated.Payload.Purse purse;
        public global::Server.Generated.Payload.BetRange betRange;
        public long PKeyValidTill;



        new public string cmd = "Player.state";
    }

    public class GetProfileAsk : Request
    {
        public string profileId;

        public class onSuccess : GetProfileOk
        {
        }

        public class onError : GetProfileError
        {
        }


        new public string cmd = "Player.getProfileAsk";
    }

    public class GetProfileOk : Response
    {
        public string profileId;
        public long nicknameEditAfter;
        public global::Server.Generated.Payload.Profile profile;
        public global::Server.Generated.Payload.Purse purse;
        public global::Server.Generated.Payload.Baccarat.PlayerStat baccaratStat;



        new public string cmd = "Player.getProfileOk";
    }

    public class GetProfileError : Response
    {
        public string profileId;
        public string text;
        public GetProfileErrorType code;



        new public string cmd = "Player.getProfileError";
    }

    public class UpdateProfileAsk : Request
    {
        public string nickname;

        public class onSuccess : UpdateProfileOk
        {
        }

        public class onError : UpdateProfileError
        {
        }


        new public string cmd = "Player.updateProfileAsk";
    }

    public class UpdateProfileOk : Response
    {
        public global::Server.Generated.Payload.Profile profile;
        public long nicknameEditAfter;



        new public string cmd = "Player.updateProfileOk";
    }

    public class UpdateProfileError : Response
    {
        public long nicknameEditAfter;
        public string text;
        public UpdateProfileErrorType code;



        new public string cmd = "Player.updateProfileError";
    }

    public class FacebookFriendsAsk : Request
    {
        public string[] facebookIds;

        public class onSuccess : FacebookFriendList
        {
        }


        new public string cmd = "Player.facebookFriendsAsk";
    }

    public class FacebookFriendList : Response
    {
        public global::Server.Generated.Payload.FacebookFriend[] facebookFriends;



        new public string cmd = "Player.facebookFriendsList";
    }

    public class DealerStatusAsk : Request
    {
        public string dealerId;

        public class onSuccess : DealerStatusOk
        {
        }

        public class onError : DealerStatusError
        {
        }


        new public string cmd = "Player.dealerStatusAsk";
    }

    public class DealerStatusOk : Response
    {
        public string dealerId;
        public bool subscribe;



        new public string cmd = "Player.dealerStatusOk";
    }

    public class DealerStatusError : Response
    {
        public string dealerId;
        public string text;
        public DealerStatusErrorType code;



        new public string cmd = "Player.dealerStatusError";
    }

    public class DealerSubscriptionAsk : Request
    {
        public string dealerId;
        public bool subscribe;

        public class onSuccess : DealerSubscriptionOk
        {
        }

        public class onError : DealerSubscriptionError
        {
        }


        new public string cmd = "Player.dealerSubscriptionAsk";
    }

    public class DealerSubscriptionError : Response
    {
        public string dealerId;
        public string text;
        public DealerSubscriptionType code;



        new public string cmd = "Player.dealerSubscriptionError";
    }

    public class DealerSubscriptionOk : Response
    {
        public string dealerId;
        public bool subscribe;



        new public string cmd = "Player.dealerSubscriptionOk";
    }

    public class BalanceUpdated : Event
    {
        public global::Server.Generated.Payload.BalanceUpdate update;



        new public string cmd = "Player.balanceUpdated";
    }

    public class BalanceUpdateViewed : Request
    {
        public string updateId;



        new public string cmd = "Player.balanceUpdateViewed";
    }

}
