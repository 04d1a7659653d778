/*
 * Paged request for past raffles. The page and onPage paging values are echoed back in
 * GetHistoryOk, and replies map to GetHistoryOk or GetHistoryError.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetHistoryAsk : Request
            {
                public string cmd = "Raffle.getHistoryAsk";
                public long page;
                public long onPage;

                public class onSuccess : GetHistoryOk { }
                public class onError : GetHistoryError { }
            }
        }
    }
}
