/*
 * Error reply to setting raffle contact details. It returns the raffle id, the details as a
 * ContactInfo payload, a text message and an error code.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class SetContactInfoError : Response
            {
                public string cmd = "Raffle.setContactInfoError";
                public string raffleId;
                public ContactInfo contactInfo;
                public string text;
                public SetContactInfoErrorType code;
            }
        }
    }
}
