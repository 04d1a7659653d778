/*
 * One page of raffle history. It holds the raffles, the page and onPage values, and hasNextPage,
 * which tells whether a further page exists.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetHistoryOk : Response
            {
                public string cmd = "Raffle.getHistoryOk";
                public Raffle[] raffles;
                public long page;
                public long onPage;
                public bool hasNextPage;
            }
        }
    }
}
