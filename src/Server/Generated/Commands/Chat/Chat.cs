using UnityEngine;
using Newtonsoft.Json;

// !!!!!! AUTO GENERATED FILE DO NOT EDIT !!!!!!
namespace Server.Generated.Commands.Chat
{
    public class MyInfoAsk : Request
    {

        public class onSuccess : MyInfo
        {
        }


        new public string cmd = "Chat.myInfoAsk";
    }

    public class MyInfo : Response
    {
        public global::Server.Generated.Payload.ChatPerson person;



        new public string cmd = "Chat.myInfo";
    }

    public class PersonEnter : Event
    {
        public global::Server.Generated.Payload.ChatPerson person;



        new public string cmd = "Chat.personEnter";
    }

    public class PersonLeave : Event
    {
        public global::Server.Generated.Payload.ChatPerson person;



        new public string cmd = "Chat.personLeave";
    }

    public class SendMessage : Request
    {
        public global::Server.Generated.Payload.ChatMessage msg;

        public class onSuccess : NewMessage
        {
        }


        new public string cmd = "Chat.sendMessage";
    }

    public class NewMessage : Event
    {
        public string playerId;
        public global::Server.Generated.Payload.ChatMessage msg;



        new public string cmd = "Chat.newMessage";
    }

    public class ListPersons : Request
    {

        public class onSuccess : AllPersons
        {
        }


        new public string cmd = "Chat.listPersons";
    }

    public class AllPersons : Response
    {
        public global::Server.Generated.Payload.ChatPerson[] persons;



        new public string cmd = "Chat.allPersons";
    }

}
