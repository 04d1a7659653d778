/*
 * Handles Player.state, which refreshes the local profile module from server data. The player's
 * identity is set first, in a way chosen by the connection's auth type. Then the purse, the league
 * with its bet range and the private room validity are updated, in that order.
 */
using nModule.nCont;
using nState;
using UnityEngine;

namespace nModule.nBackend
{
	public class JsonEventPlayerState : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile profile { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.Purse purse { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public int[] betRange { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public int PKeyValidTill { get; set; }
		
	}

	//________________________________________________________________________________________________________
	//
	public class SocketEventPlayerState : SocketResponse<JsonEventPlayerState>
	{
		public override string Command { get { return "Player.state"; } }
		
		public override void Process(string json)
		{
			base.Process(json);
			// WeChat and any auth type other than Facebook replace the whole player person with
			// the server's id and nickname. Only WeChat takes the avatar URL; the default case
			// uses an empty avatar and the Guest type. Facebook keeps its existing person and
			// updates only the name.
			switch(Game.STATE.connection.type.val)
			{
			case State.AuthType.WECHAT:
				Game.STATE.CONT.profile.module.SetPlayerPerson(new PlayerPerson( ResponseData.profile.id,
				                                                                ResponseData.profile.nickname,
				                                                                ResponseData.profile.avatarUrl,
				                                                                false,
				                                                                PlayerPerson.Type.WeChat));
				break;
			
			case State.AuthType.FACEBOOK:
				Game.STATE.CONT.profile.module.UpdatePlayerName(ResponseData.profile.nickname);
				break;
			
			default:
				Game.STATE.CONT.profile.module.SetPlayerPerson(new PlayerPerson(ResponseData.profile.id,
				                                                                ResponseData.profile.nickname,
				                                                                string.Empty,
				                                                                false,
				                                                                PlayerPerson.Type.Guest));
				break;
			}
			
			// The true flag passed here differs from Tip.received, which passes false to the same
			// UpdatePurse.
			Game.STATE.CONT.profile.module.UpdatePurse(ResponseData.purse, true);
			// betRange must have at least two entries, and the first two go to UpdateLeague in
			// order. For example, [10, 500] passes 10 and then 500. A shorter array throws
			// IndexOutOfRangeException, and the private room update below is then skipped.
			Game.STATE.CONT.profile.module.UpdateLeague(ResponseData.profile.leagueId, ResponseData.betRange[0], ResponseData.betRange[1]);
			Game.STATE.CONT.profile.module.UpdatePrivateRoom(ResponseData.PKeyValidTill);
		}
	}
}
