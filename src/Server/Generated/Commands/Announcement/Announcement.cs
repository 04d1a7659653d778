using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Announcement
{
    public class ListAsk : Request
    {
        public Server.Generated.Payload.LangCode lang;

        public class onSuccess : ListAll
        {
        }


        new public string cmd = "Announcement.listAsk";
    }

    public class ListAll : Response
    {
        public Server.Generated.Payload.Announcement[] announcements;



        new public string cmd = "Announcement.list";
    }

}
