/*
 * Builds DeltaDNA events for raffle panels, win and lose screens, info sends, raffle selection and
 * ticket purchases. All are static methods that take either a Raffle payload or a raffle id with
 * its name translations. Every event carries the raffle id and a name resolved through the
 * localization state in English, so the reported name stays the same whatever language the player
 * uses. Selection and purchase events also derive a sold fraction from the raffle's status
 * counters.
 */
using DeltaDNA;
using Server.Generated.Payload;
using Server.Generated.Payload.LuckyStarz;
using nModule.nStats;
namespace nModule.nDeltaDna
{
    public class DnaEventRaffle : DnaEvent
    {
        public static void RafflePanelShow(Raffle raffle)
        {
            // The raffle's name translations are reduced to the English text before sending, so
            // analytics never receive a player-language name.
            var raffleName = Game.STATE.localization.actionGetTextFromObjWithLang(raffle.info.name, LangCode.en);
            Send(new GameEvent("rafflePanelShow")
                .AddParam("raffleID", raffle.info.id)
                .AddParam("raffleName", raffleName));
        }

        public static void RafflePanelHide(Raffle raffle)
        {
            var raffleName = Game.STATE.localization.actionGetTextFromObjWithLang(raffle.info.name, LangCode.en);
            Send(new GameEvent("rafflePanelHide")
                .AddParam("raffleID", raffle.info.id)
                .AddParam("raffleName", raffleName));
        }
        
        /// <summary>
        /// Unlike the panel events, the win, lose and info events receive the id and the name
        /// translations as separate arguments instead of a Raffle object.
        /// </summary>
        public static void RaffleWinShow(string raffleId, TranslateObject[] raffleName)
        {
            var name = Game.STATE.localization.actionGetTextFromObjWithLang(raffleName, LangCode.en);
            Send(new GameEvent("raffleWinShow")
                .AddParam("raffleID", raffleId)
                .AddParam("raffleName", name));
        }
        
        public static void RaffleLoseShow(string raffleId, TranslateObject[] raffleName)
        {
            var name = Game.STATE.localization.actionGetTextFromObjWithLang(raffleName, LangCode.en);
            Send(new GameEvent("raffleLoseShow")
                .AddParam("raffleID", raffleId)
                .AddParam("raffleName", name));
        }
        
        public static void RaffleInfoSent(string raffleId, TranslateObject[] raffleName)
        {
            var name = Game.STATE.localization.actionGetTextFromObjWithLang(raffleName, LangCode.en);
            Send(new GameEvent("raffleInfoSent")
                .AddParam("raffleID", raffleId)
                .AddParam("raffleName", name));
        }

        public static void RaffleChosen(Raffle raffle)
        {
            // Progress is sold over sold plus left: 30 sold and 70 left gives 0.3. The float cast
            // keeps the division fractional; if both counters are zero the result is NaN.
            var ticketTotal = raffle.status.ticketsSold + raffle.status.ticketsLeft;
            var progress = (float) raffle.status.ticketsSold / ticketTotal;
            var raffleName = Game.STATE.localization.actionGetTextFromObjWithLang(raffle.info.name, LangCode.en);
            Send(new GameEvent("raffleChosen")
                .AddParam("raffleID", raffle.info.id)
                .AddParam("raffleName", raffleName)
                .AddParam("raffleProgress", progress)
                .AddParam("raffleTicketToGo", raffle.status.ticketsLeft));
        }

        public static void RaffleTicketsBought(Raffle raffle, long ticketsBought, long diamondsSpent)
        {
            // Same progress formula as RaffleChosen; ticketTotalAmount below reports the player's
            // own raffle.myTickets, not this ticketTotal.
            var ticketTotal = raffle.status.ticketsSold + raffle.status.ticketsLeft;
            var progress = (float) raffle.status.ticketsSold / ticketTotal;
            var raffleName = Game.STATE.localization.actionGetTextFromObjWithLang(raffle.info.name, LangCode.en);
            Send(new GameEvent("raffleTicketsBought")
                .AddParam("raffleID", raffle.info.id)
                .AddParam("raffleName", raffleName)
                .AddParam("raffleProgress", progress)
                .AddParam("raffleTicketToGo", raffle.status.ticketsLeft)
                .AddParam("ticketBoughtAmount", ticketsBought)
                .AddParam("ticketDiamondSpentAmount", diamondsSpent)
                .AddParam("ticketTotalAmount", raffle.myTickets));
        }
    }
}
