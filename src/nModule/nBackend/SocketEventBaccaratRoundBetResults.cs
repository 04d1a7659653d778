/*
 * Handles Baccarat.roundBetResults, and acts only while the private room is shown. For each player
 * whose win is above zero, it builds a chat bet notice marked as a win. The amount goes into the
 * chips field that matches the round's winner. Each notice is shown two seconds later by a
 * coroutine started on the shared coroutinator's MonoBehaviour.
 */
using System.Collections;
using UnityEngine;
using nState;
using nModule.nView;

namespace nModule.nBackend
{
	public class JsonEventBaccaratRoundBetResults : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public string roundId { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string text { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string winner { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.PlayerBetResult[] betResults { get; set; }

	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBaccaratRoundBetResults : SocketResponse<JsonEventBaccaratRoundBetResults>
	{
		public override string Command { get {return "Baccarat.roundBetResults"; } }

		public override void Process(string json)
		{
			base.Process(json);

			if(Game.STATE.VIEW.showRoom.val == State.Room.Private)
			{
				foreach(Payload.PlayerBetResult playerResult in ResponseData.betResults)
				{
					if(playerResult.win > 0)
					{
						ChatMessageData.Bet payload = new ChatMessageData.Bet { playerID = playerResult.playerId, isWin = true };
						// If the winner string is unknown, every chips field keeps its default,
						// but the notice is still scheduled.
						switch(ResponseData.winner)
						{
							case "player":
								payload.chipsPlayer = playerResult.win;
								break;
							case "banker":
								payload.chipsBanker = playerResult.win;
								break;
							case "tie":
								payload.chipsTie = playerResult.win;
								break;
							default:
								break;
						}
						Game.STATE.coroutinator.mono.StartCoroutine(WaitUntilWin(payload));
					}
				}
			}
		}

		/// <summary>
		/// Each winning player gets a separate coroutine, all started at once, so several notices
		/// appear together about two seconds after the event rather than one after another.
		/// </summary>
		private IEnumerator WaitUntilWin (ChatMessageData.Bet payload)
		{
			// WaitForSeconds counts scaled game time, so with a timeScale of 0 the notice is held
			// back.
			yield return new WaitForSeconds(2f);
			Game.STATE.VIEW.PANEL.chatApi.actionShowBet(payload);
		}

	}
}
