/*
 * Request with no parameters for active raffles. Its cmd uses the Raffle prefix, and replies map
 * to GetActiveOk or GetActiveError.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetActiveAsk : Request
            {
                public string cmd = "Raffle.getActiveAsk";

                public class onSuccess : GetActiveOk { }
                public class onError : GetActiveError { }
            }
        }
    }
}
