using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Tutorial
{
    public class GetPrize : Request
    {

        public class onSuccess : GetPrizeOk
        {
        }

        public class onError : GetPrizeError
        {
        }


        new public string cmd = "Tutorial.getPrize";
    }

    public class GetPrizeOk : Response
    {
        public long diamonds;



        new public string cmd = "Tutorial.getPrizeOk";
    }

    public class GetPrizeError : Response
    {
        public string text;
        public GetPrizeErrorType code;



        new public string cmd = "Tutorial.getPrizeError";
    }

    public class FinishTutorialAsk : Request
    {

        public class onSuccess : FinishTutorialOk
        {
        }

        public class onError : FinishTutorialError
        {
        }


        new public string cmd = "Tutorial.finishTutorialAsk";
    }

    public class FinishTutorialOk : Response
    {
        public global::Server.Generated.Payload.Purse playerPurse;



        new public string cmd = "Tutorial.finishTutorialOk";
    }

    public class FinishTutorialError : Response
    {
        public string text;
        public FinishTutorialErrorType code;



        new public string cmd = "Tutorial.finishTutorialError";
    }

}
