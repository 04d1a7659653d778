using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.DailyBonus
{
    public class StatusAsk : Request
    {

        public class onSuccess : Status
        {
        }


        new public string cmd = "DailyBonus.statusAsk";
    }

    public class Status : Response
    {
    }

}
