/*
 * Builds the baccarat requests sent to the server. The bet request is tagged with the current
 * round id. The status request has no body. The stats request asks for a given number of results.
 */
using nState;
using nModule.nStats;

namespace nModule.nBackend
{
	public class JsonRequestBaccaratBetAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string roundId { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.BetState bet { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestBaccaratBetAsk : SocketRequest<JsonRequestBaccaratBetAsk>
	{
		public SocketRequestBaccaratBetAsk(Payload.BetState bet) : base ("Baccarat.betAsk")
		{
			// The round id is read when the request is built. A request made before a
			// Baccarat.result but sent after it still names the earlier round.
			RequestData.roundId = Game.Stats.RoomBaccarat.LastRoundId.Id;
			RequestData.bet = bet;
		}
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestBaccaratStatusAsk : BackendRequest
	{
		public SocketRequestBaccaratStatusAsk() : base ("Baccarat.statusAsk")
		{
		}
	}
	
	//________________________________________________________________________________________________________
	//
	public class JsonRequestBaccaratStatsAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public int count { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestBaccaratStatsAsk : SocketRequest<JsonRequestBaccaratStatsAsk>
	{
		/// <summary>
		/// numbResults is sent unchanged as count, with no range check here.
		/// </summary>
		public SocketRequestBaccaratStatsAsk(int numbResults) : base ("Baccarat.statsAsk")
		{
			RequestData.count = numbResults;
		}
	}
}
