/*
 * Handles Room.forceLogout. It records the room exit in stats and in deltaDna, triggers the lobby
 * view, and then shows the private-room-closed popup if showRoom still reports the private room.
 */
using nState;
using nModule.nView.nPopups;

namespace nModule.nBackend
{
	public class SocketEventRoomForceLogout : BackendResponse
	{
		public override string Command { get { return "Room.forceLogout"; } }
		
		public override void Process(string json)
		{
			base.Process(json);

			Game.Stats.RoomBaccarat.BeforeRoomExit();
			Game.STATE.deltaDna.Room.ExitForce();
			Game.Stats.BaccaratRoomExit();

			Game.STATE.VIEW.showLobby.Trigger();

			if (Game.STATE.VIEW.showRoom.val == State.Room.Private)
			{
				PopupApi.ShowPrivateRoomClosed();
			}
		}
	}
}
