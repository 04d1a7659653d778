/*
 * Pairs the Player.balanceUpdated event with the Player.balanceUpdateViewed request. The event
 * copies the added chips, the added diamonds and the update id into the balance-update dialog
 * state, fires its updateBalance trigger and makes the dialog visible. The request sends an update
 * id back to the server under its own command.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonEventBalanceUpdated : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.BalanceUpdate update { get; set; }


	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBalanceUpdated : SocketResponse<JsonEventBalanceUpdated>
	{
		public override string Command { get { return "Player.balanceUpdated"; } }

		public override void Process(string json)
		{
			base.Process(json);

			// An event with no update object is ignored, and the dialog keeps whatever it showed
			// before.
			if (ResponseData.update != null)
			{
				Payload.BalanceUpdate payload = ResponseData.update;

				State.View.Dialog.BalanceUpdate module = Game.STATE.VIEW.DIALOG.balanceUpdate;
			
				module.chips = payload.chipsAdded;
				module.diamonds = payload.diamondsAdded;
				module.id = payload.updateId;
			
				// The fields are set before the trigger fires and before the dialog becomes
				// visible, so anything reacting to those sees this update's values and not the
				// last one.
				module.updateBalance.Trigger();
				module.visible.val = true;
			}
		}
	}
	
	//________________________________________________________________________________________________________
	//
	public class JsonRequestBalanceUpdateViewed : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string updateId { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestBalanceUpdateViewed : SocketRequest<JsonRequestBalanceUpdateViewed>
	{
		public SocketRequestBalanceUpdateViewed(string updateId) : base("Player.balanceUpdateViewed")
		{
			RequestData.updateId = updateId;
		}
	}
}
