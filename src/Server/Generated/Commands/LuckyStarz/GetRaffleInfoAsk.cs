/*
 * Request for one raffle's details by raffle id. Its cmd is Raffle.getInfoAsk, and replies map to
 * GetRaffleInfoOk or GetRaffleInfoError.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetRaffleInfoAsk : Request
            {
                public string cmd = "Raffle.getInfoAsk";
                public string raffleId;

                public class onSuccess : GetRaffleInfoOk { }
                public class onError : GetRaffleInfoError { }
            }
        }
    }
}
