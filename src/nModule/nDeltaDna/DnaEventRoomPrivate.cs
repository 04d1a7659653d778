/*
 * Sends DeltaDNA events when a private baccarat room is prolonged or created and when tips are
 * sent or received in it. All of these except the prolong event are built on a shared base that
 * carries the room's dates and id.
 */
using DeltaDNA;
using Server.Generated.Payload;
using nModule.nStats;
namespace nModule.nDeltaDna
{
    public class DnaEventRoomPrivate : DnaEvent
    {
        public void Prolonged()
        {
            Send(new GameEvent("privateRoomProlong"));
        }

        public void Created()
        {
            Send(PrivateRoomBase("privateRoomCreated"));
        }

        public void TipSent(int tipAmount, string receiverID)
        {
            Send(PrivateRoomBase("privateRoomTipSent")
                .AddParam("tipSentAmount", tipAmount)
                .AddParam("tipReceivedBackendUserID", receiverID));
        }

        public void TipReceived(int tipAmount, string senderID)
        {
            Send(PrivateRoomBase("privateRoomTipReceived")
                .AddParam("tipReceivedAmount", tipAmount)
                .AddParam("tipSentBackendUserID", senderID));
        }

        private GameEvent PrivateRoomBase(string name)
        {
            // Both dates start as Unix timestamps and are converted and formatted by Utilz: the
            // creation date comes from the room's startTime, the expiration date from the
            // profile's canCreatePrivateRoomTimestamp. dealerId is the literal "private" instead
            // of a dealer's id.
            return new GameEvent(name)
                .AddParam("privateRoomCreationDate", Utilz.TimestampFormat(Utilz.UnixTimeStampToDateTime(Game.Stats.RoomBaccarat.RoomData.startTime)))
                .AddParam("privateRoomExpirationDate", Utilz.TimestampFormat(Utilz.UnixTimeStampToDateTime(Game.STATE.CONT.profile.canCreatePrivateRoomTimestamp)))
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddParam("dealerId", "private")
                .AddParam("gameType", "BACCARAT");
        }
    }
}
