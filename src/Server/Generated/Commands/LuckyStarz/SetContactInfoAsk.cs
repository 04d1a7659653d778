/*
 * Request sending contact details for a raffle as separate email, phone number and name strings.
 * Replies map to SetContactInfoOk or SetContactInfoError, which return the details as one
 * ContactInfo payload.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class SetContactInfoAsk : Request
            {
                public string cmd = "Raffle.setContactInfoAsk";
                public string raffleId;
                public string email;
                public string phoneNumber;
                public string name;

                public class onSuccess : SetContactInfoOk { }
                public class onError : SetContactInfoError { }
            }
        }
    }
}
