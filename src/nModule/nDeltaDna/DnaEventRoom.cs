/*
 * Turns the baccarat room's state into DeltaDNA events for round results, bet outcomes, room entry
 * and exit, chat and gifts. Every method reads the live stats in Game.Stats.RoomBaccarat at call
 * time: RoomData for room and dealer ids, CurrentBetState for results, and LastBetAsk or
 * LastGiftSendAsk for the latest request. Each call must therefore happen while that data still
 * describes the event being reported. The bet-type label and the raffle-room flag are derived the
 * same way in several methods. Exit and gift events share private builders that add the common
 * fields to a named event.
 */
using System;
using DeltaDNA;
using static nModule.nBackend.Payload;
using nModule.nStats;
using UnityEngine;
using Server.Generated.Payload.LuckyStarz;

namespace nModule.nDeltaDna
{
    public class DnaEventRoom : DnaEvent
    {
        /// <summary>
        /// Reports a won round from CurrentBetState, where win names the winning outcome; any other
        /// BetType value leaves every chip figure at 0. betAmount is the total staked on all sides,
        /// e.g. player 100 plus tie 10 gives 110.
        /// </summary>
        public void RoundWin(BetType win)
        {
            BetState betState = Game.Stats.RoomBaccarat.CurrentBetState;
            int betAmount = betState.playerWin + betState.bankerWin + betState.tie;

            int chipsWon = 0;
            int chipswonnet = 0;
            int chipsReturn = 0;
            switch (win)
            {
                case BetType.WIN_PLAYER:
                    // A player win pays twice the player stake, and the net subtracts the whole
                    // betAmount: with player 100 and tie 10, chipsWon is 200 and the net is 90.
                    chipsWon = betState.playerWin * 2;
                    chipswonnet = chipsWon - betAmount;
                    break;
                case BetType.WIN_BANKER:
                    // Banker pays 1.95 times the stake rounded to a whole chip, so a 100 stake
                    // gives 195 before betAmount is subtracted for the net.
                    chipsWon = Mathf.RoundToInt(betState.bankerWin * 1.95f);
                    chipswonnet = chipsWon - betAmount;
                    break;
                case BetType.TIE:
                    // A tie pays 8 times the tie stake, and the net subtracts only the tie stake.
                    // The player stake, or the banker stake when there is none, is reported as
                    // chipsReturn. Tie 10 with player 100 gives chipsWon 80, net 70 and
                    // chipsReturn 100.
                    chipsWon = betState.tie * 8;
                    chipswonnet = chipsWon - betState.tie;
                    chipsReturn = betState.playerWin > 0 ? betState.playerWin : betState.bankerWin;
                    break;
            }

            // Player takes precedence over banker, so a bet on both sides is labelled "player". A
            // tie stake is appended, giving "tie" alone or e.g. "player and tie". No stake at all
            // yields an empty string.
            string bettype = betState.playerWin > 0 ? "player" : betState.bankerWin > 0 ? "banker" : string.Empty;
            if (betState.tie > 0)
            {
                bettype += bettype == string.Empty ? "tie" : " and tie";
            }
            
            Send(new GameEvent("roomRoundWin")
                    .AddParam("chipsWon", chipsWon)
                    .AddParam("chipsWonNet", chipswonnet)
                    .AddParam("betAmount", betAmount)
                    .AddParam("betType", bettype)
                    .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                    .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                    .AddNotEmptyString("roundID", StatsRoomBaccarat.roundID)
                    .AddNotEmptyInt("chipsReturn", chipsReturn)
                    .AddParam("gameType", "BACCARAT"));
        }

        /// <summary>
        /// Reports a lost round with chipsLost equal to the full stake on all sides, using the same
        /// bet-type label rules as RoundWin.
        /// </summary>
        public void RoundLost()
        {
            BetState betState = Game.Stats.RoomBaccarat.CurrentBetState;
            int betAmount = betState.playerWin + betState.bankerWin + betState.tie;

            string bettype = betState.playerWin > 0 ? "player" : betState.bankerWin > 0 ? "banker" : string.Empty;
            if (betState.tie > 0)
            {
                bettype += bettype == string.Empty ? "tie" : " and tie";
            }
            
            Send(new GameEvent("roomRoundLost")
                .AddParam("chipsLost", betAmount)
                .AddParam("betAmount", betAmount)
                .AddParam("betType", bettype)
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddNotEmptyString("roundID", StatsRoomBaccarat.roundID)
                .AddParam("gameType", "BACCARAT"));
        }

        public void BetSuccess()
        {
            // Bet success and failure describe the last bet request held in LastBetAsk rather than
            // CurrentBetState, together with its recorded TotalSeconds.
            BetState betState = Game.Stats.RoomBaccarat.LastBetAsk.BetSate;
            int betAmount = betState.playerWin + betState.bankerWin + betState.tie;

            string betType = betState.playerWin > 0 ? "player" : betState.bankerWin > 0 ? "banker" : string.Empty;
            if (betState.tie > 0)
            {
                betType += betType == string.Empty ? "tie" : " and tie";
            }
            
            GameEvent gameEvent = new GameEvent("roomBetSuccess")
                .AddParam("betAmount", betAmount)
                .AddParam("betType", betType)
                .AddParam("totalSeconds", Game.Stats.RoomBaccarat.LastBetAsk.TotalSeconds)
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddNotEmptyString("roundID", StatsRoomBaccarat.roundID)
                .AddParam("gameType", "BACCARAT");
            // Per-side amounts are added only for sides with a positive stake, so a player-only
            // bet carries betAmountPlayer alone.
            if (betState.playerWin > 0) { gameEvent.AddParam("betAmountPlayer", betState.playerWin); }
            if (betState.bankerWin > 0) { gameEvent.AddParam("betAmountBanker", betState.bankerWin); }
            if (betState.tie > 0) { gameEvent.AddParam("betAmountTie", betState.tie); }

            Send(gameEvent);
        }

        public void BetFail()
        {
            BetState betState = Game.Stats.RoomBaccarat.LastBetAsk.BetSate;
            int betAmount = betState.playerWin + betState.bankerWin + betState.tie;

            string betType = betState.playerWin > 0 ? "player" : betState.bankerWin > 0 ? "banker" : string.Empty;
            if (betState.tie > 0)
            {
                // Written as an assignment rather than +=, but it produces the same labels as the
                // other methods.
                betType = betType == string.Empty ? "tie" : betType + " and tie";
            }
            
            // Unlike BetSuccess, the failure event carries the error from LastBetAsk and has no
            // roundID or per-side amounts.
            Send(new GameEvent("roomBetFail")
                .AddParam("betAmount", betAmount)
                .AddParam("betType", betType)
                .AddParam("error", Game.Stats.RoomBaccarat.LastBetAsk.Error)
                .AddParam("totalSeconds", Game.Stats.RoomBaccarat.LastBetAsk.TotalSeconds)
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddParam("gameType", "BACCARAT"));
        }
        
        public void Enter()
        {
            var rooms = Game.Stats.RoomsBaccarat.roomsLuckyStarz;
            var currentRoom = Game.Stats.RoomBaccarat.RoomData.roomId;
            // The room counts as a raffle room (flag 1) when its id appears in roomsLuckyStarz,
            // otherwise 0; Array.Find throws ArgumentNullException if that array is null.
            var currentRoomIsRaffle = Array.Find(rooms, x => x.roomId == currentRoom) == null ? 0 : 1;
            Send(new GameEvent("roomEnter")
                .AddParam("gameType", "BACCARAT")
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddNotEmptyInt("ifRaffleRoom", currentRoomIsRaffle));
        }
        public void EnterTry(string roomId, string dealerId)
        {
            Send(new GameEvent("roomEnterTry")
                .AddParam("gameType", "BACCARAT")
                .AddParam("dealerId", dealerId)
                .AddParam("roomId", roomId));
        }

        public void ChatMessageSent(int msgLength)
        {
            Send(new GameEvent("chatMessageSent")
                .AddParam("gameType", "BACCARAT")
                .AddParam("messageLength", msgLength)
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId));
        }

        public void Exit()
        {
            // Exit and ExitForce send identical payloads and differ only in the event name.
            Send(ExitBase("roomExit"));
        }

        public void ExitForce()
        {
            Send(ExitBase("roomExitForce"));
        }

        private GameEvent ExitBase(string name)
        {
            var rooms = Game.Stats.RoomsBaccarat.roomsLuckyStarz;
            var currentRoom = Game.Stats.RoomBaccarat.RoomData.roomId;
            var currentRoomIsRaffle = Array.Find(rooms, x => x.roomId == currentRoom) == null ? 0 : 1;
            // Exit events summarize the visit with counters accumulated in RoomBaccarat: chat
            // messages, chips bet, diamonds spent, games played and time spent.
            return new GameEvent(name)
                .AddParam("chatMessageCount", Game.Stats.RoomBaccarat.ChatMessageCount)
                .AddParam("chipsBet", Game.Stats.RoomBaccarat.ChipAmountBetTotal)
                .AddParam("diamondsSpend", Game.Stats.RoomBaccarat.DiamondsSpendTotal)
                .AddParam("gamesPlay", Game.Stats.RoomBaccarat.GamesPlayCount)
                .AddParam("totalSeconds", Game.Stats.RoomBaccarat.TimeTotalSeconds)
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddNotEmptyInt("ifRaffleRoom", currentRoomIsRaffle)
                .AddParam("gameType", "BACCARAT");
        }

        public void SendGiftFail()
        {
            Send(GiftBase("roomSendGiftFail"));
        }

        public void SendGiftSuccess()
        {
            Send(GiftBase("roomSendGiftSuccess"));
        }
        
        private GameEvent GiftBase(string name)
        {
            // Gift events describe the request held in LastGiftSendAsk, so success and failure
            // report whatever request it holds when called.
            return new GameEvent(name)
                .AddParam("count", Game.Stats.RoomBaccarat.LastGiftSendAsk.GiftCount)
                .AddParam("giftTotalCost", Game.Stats.RoomBaccarat.LastGiftSendAsk.DiamondAmount)
                .AddParam("giftId", Game.Stats.RoomBaccarat.LastGiftSendAsk.Id)
                .AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId)
                .AddParam("gameType", "BACCARAT");
        }
    }
}
