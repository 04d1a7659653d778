/*
 * Success reply to setting raffle contact details. It echoes the raffle id and the contact info.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class SetContactInfoOk : Response
            {
                public string cmd = "Raffle.setContactInfoOk";
                public string raffleId;
                public ContactInfo contactInfo;
            }
        }
    }
}
