using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.LeaderBoard
{
    public class ListLeaguesAsk : Request
    {

        public class onSuccess : ListLeaguesOk
        {
        }

        public class onError : ListLeaguesError
        {
        }


        new public string cmd = "LeaderBoard.listLeaguesAsk";
    }

    public class ListLeaguesOk : Response
    {
        public global::Server.Generated.Payload.LeaderBoardLeague[] leagues;



        new public string cmd = "LeaderBoard.listLeaguesOk";
    }

    public class ListLeaguesError : Response
    {
        public string text;
        public ListLeaguesErrorType code;



        new public string cmd = "LeaderBoard.listLeaguesError";
    }

    public class GetMyPositionAsk : Request
    {
        public long topCount;

        public class onSuccess : GetMyPositionOk
        {
        }

        public class onError : GetMyPositionError
        {
        }


        new public string cmd = "LeaderBoard.getMyPositionAsk";
    }

    public class GetMyPositionOk : Response
    {
        public global::Server.Generated.Payload.LeaderBoardLeague[] leagues;
        public global::Server.Generated.Payload.LeaderBoardEntry me;
        public string myLeagueId;
        public global::Server.Generated.Payload.LeaderBoardEntry[] top;
        public global::Server.Generated.Payload.BetRange myBetRange;



        new public string cmd = "LeaderBoard.getMyPositionOk";
    }

    public class GetMyPositionError : Response
    {
        public GetMyPositionErrorType code;
        public string text;



        new public string cmd = "LeaderBoard.getMyPositionError";
    }

    public class GetLeagueTopAsk : Request
    {
        public string leagueId;
        public long topCount;

        public class onSuccess : GetLeagueTopOk
        {
        }

        public class onError : GetLeagueTopError
        {
        }


        new public string cmd = "LeaderBoard.getLeagueTopAsk";
    }

    public class GetLeagueTopOk : Response
    {
        public string leagueId;
        public global::Server.Generated.Payload.LeaderBoardEntry[] top;
        public global::Server.Generated.Payload.BetRange betRange;



        new public string cmd = "LeaderBoard.getLeagueTopOk";
    }

    public class GetLeagueTopError : Response
    {
        public string leagueId;
        public GetLeagueTopErrorType code;
        public string text;



        new public string cmd = "LeaderBoard.getLeagueTopError";
    }

    public class Unlocked : Event
    {
        public string leagueId;



        new public string cmd = "LeaderBoard.unlocked";
    }

    public class LeagueUnlocked : Event
    {
        public string leagueId;



        new public string cmd = "LeaderBoard.leagueUnlocked";
    }

}
