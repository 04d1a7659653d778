/*
 * Request with no parameters to apply a bonus. Replies map to ApplyOk on success or to ApplyError.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Bonus
        {
            public class ApplyAsk : Request
            {
                public string cmd = "Bonus.applyAsk";

                public class onSuccess : ApplyOk { }
                public class onError : ApplyError { }
            }
        }
    }
}
