/*
 * Handles "Lobby.roomEnterOk". It unblocks the controls, then looks up the room id among private
 * rooms, then raffle rooms, then regular rooms. The first match is entered and its branch returns,
 * so a later list is never searched. If nothing matches, only the unblocking takes effect.
 */
using System;
using nState;
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseLobbyRoomEnterOk : JsonResponse {

		[JsonProperty]
		public string roomId { get; set; }
		[JsonProperty]
		public PlayerChatMessage[] recentChatMessages { get; set; }

		public JsonResponseLobbyRoomEnterOk() {
		}
	}

	public class SocketResponseLobbyRoomEnterOk : SocketResponse<JsonResponseLobbyRoomEnterOk> {

		public SocketResponseLobbyRoomEnterOk() {
		}

		public override string Command{
			get{
				return "Lobby.roomEnterOk"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.blockControlls.val = false;
			
			// A private room is entered without replaying recent chat or the welcome message,
			// unlike the two branches below.
			BaccaratPrivateRoom privateRoom = Game.Stats.RoomsBaccarat.GetPrivateRoomById(ResponseData.roomId);
			if(privateRoom != null){
				Game.Stats.BaccaratPrivateRoomAskForEnter( privateRoom );
				Game.Stats.BaccaratRoomEnter();
				Game.STATE.deltaDna.Room.Enter(); 
				Game.STATE.VIEW.showRoom.SetByForce( nState.State.Room.Private );
				return;
			}

			Server.Generated.Payload.LuckyStarz.Room raffleRoom = Game.Stats.RoomsBaccarat.GetRaffleRoomById(ResponseData.roomId);
			if(raffleRoom != null){
				Game.Stats.BaccaratRaffleRoomAskForEnter( raffleRoom );
				Game.Stats.BaccaratRoomEnter();
				Game.STATE.deltaDna.Room.Enter(); 
				Game.STATE.VIEW.showRoom.SetByForce( nState.State.Room.Raffle );

				if(ResponseData.recentChatMessages != null){
					for(int i = 0, count = ResponseData.recentChatMessages.Length; i < count; i++){
						PlayerChatMessage recentChatMessage = ResponseData.recentChatMessages[i];
						// An entry is skipped when it is null, has a null message or has an empty
						// player id. For example, with three entries where the second has no
						// player id, messages one and three are shown.
						if(recentChatMessage != null && recentChatMessage.message != null && !String.IsNullOrEmpty(recentChatMessage.playerId)){
							Game.STATE.VIEW.PANEL.chatApi.actionShowMessage.Invoke(recentChatMessage.message, recentChatMessage.playerId);
						}
					}
				}
				// The welcome message is shown after the replayed history, even when there is
				// none.
				Game.STATE.VIEW.PANEL.chatApi.actionWelcomeMessage.Invoke();

				return;
			}

			BaccaratRoom room = Game.Stats.RoomsBaccarat.GetRoomById(ResponseData.roomId);
			if(room != null){
				Game.Stats.BaccaratRoomAskForEnter( room );
				Game.Stats.BaccaratRoomEnter();
				Game.STATE.deltaDna.Room.Enter();

				// A dealer id of exactly "autodealer" selects the Autodeal view; any other id,
				// including a differently cased one, selects Dealer.
				Game.STATE.VIEW.showRoom.SetByForce( room.dealer.dealerId == "autodealer" ? nState.State.Room.Autodeal : nState.State.Room.Dealer);

				if(ResponseData.recentChatMessages != null){
					for(int i = 0, count = ResponseData.recentChatMessages.Length; i < count; i++){
						PlayerChatMessage recentChatMessage = ResponseData.recentChatMessages[i];
						if(recentChatMessage != null && recentChatMessage.message != null && !String.IsNullOrEmpty(recentChatMessage.playerId)){
							Game.STATE.VIEW.PANEL.chatApi.actionShowMessage.Invoke(recentChatMessage.message, recentChatMessage.playerId);
						}
					}
				}
				Game.STATE.VIEW.PANEL.chatApi.actionWelcomeMessage.Invoke();

				return;
			}
		}

	}
}
