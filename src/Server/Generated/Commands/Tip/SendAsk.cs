/*
 * Request to send a tip of a given number of chips to another player by id. Replies map to SendOk
 * or SendError.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Tip
        {
            public class SendAsk : Request
            {
                public string cmd = "Tip.sendAsk";
                public string toPlayerId;
                public long chips;

                public class onSuccess : SendOk { }
                public class onError : SendError { }
            }
        }
    }
}
