/*
 * Reply listing the active raffles as an array of Raffle payloads.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetActiveOk : Response
            {
                public string cmd = "Raffle.getActiveOk";
                public Raffle[] raffles;
            }
        }
    }
}
