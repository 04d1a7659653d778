/*
 * Runs ticket purchases for one RaffleView's raffle through popups and a server call. ShowPopup
 * offers one ticket, 25 tickets or every ticket left, and each choice calls TryBuyTokens with that
 * count. Both the success and the error replies carry a purse and a raffle, which update the
 * profile purse and replace the view's model before any popup shows. After a success the buy popup
 * comes back through a confirmation only while tickets are left; most error codes show a matching
 * popup that leads back to the buy popup.
 */
using System;
using nModule.nView.nPopups;
using Server.Generated.Commands.LuckyStarz;
using Server.Generated.Payload.LuckyStarz;
using static Server.ServerApi;

namespace nModule.nView.nRaffle
{
    public class RafflePurchaser
    {
        /// <summary>
        /// The view whose Model supplies the raffle id and price and receives the raffle from every
        /// reply.
        /// </summary>
        public RaffleView mView;

        public RafflePurchaser(RaffleView view)
        {
            mView = view;
        }

        public void ShowPopup()
        {
            // The all-tickets count is read from the model when the button is pressed, not when
            // the popup opens.
            PopupApi.ShowRaffleTicketBuy(mView.Model,
                                         () => TryBuyTokens(1),
                                         () => TryBuyTokens(25),
                                         () => TryBuyTokens(mView.Model.status.ticketsLeft),
                                         () => {
                                         });
        }

        public void TryBuyTokens(long count)
        {
            // The sent total is diamondsPerTicket times count from the current model, e.g. 25
            // tickets at 4 diamonds each sends 100.
            LuckyStarz.PurchaseTicketsAsk(mView.Model.info.id, count, mView.Model.diamondsPerTicket * count,
                                          s => {
                                              Game.STATE.CONT.profile.module.UpdatePurse(Convert(s.purse), true);
                                              // Setting Model runs RaffleView.ModelSet, which
                                              // refreshes the bound fields, state, timers and
                                              // icons.
                                              mView.Model = s.raffle;
                                              // Logged after the model update, so the event
                                              // receives the raffle from the reply.
                                              nModule.nDeltaDna.DnaEventRaffle.RaffleTicketsBought(mView.Model, count,
                                                                                                   mView.Model.diamondsPerTicket * count);
                                              // When the last tickets were bought no popup
                                              // follows, and the view's new state comes from
                                              // ModelSet alone.
                                              if (mView.Model.status.ticketsLeft > 0)
                                              {
                                                  PopupApi.ShowTicketsBought(count, ShowPopup);
                                              }
                                          },
                                          e => {
                                              // Even on error the reply's purse and raffle are
                                              // applied, so a reopened buy popup shows the current
                                              // price and counts.
                                              Game.STATE.CONT.profile.module.UpdatePurse(Convert(e.purse), true);
                                              mView.Model = e.raffle;

                                              if (e.code == PurchaseTicketsErrorType.NotAllowed)
                                              {
                                                  PopupApi.ShowUnknownRaffle(() => ShowPopup());
                                              }
                                              else if (e.code == PurchaseTicketsErrorType.NotEnoughMoney)
                                              {
                                                  // Not enough diamonds: the first callback opens the
                                                  // diamond store, the second does nothing, and the
                                                  // buy popup does not come back.
                                                  PopupApi.ShowNotEnoughMoney(() => {
                                                                                  Game.STATE.VIEW.DIALOG.store.showDiamonds.Trigger();
                                                                              },
                                                                              () => {
                                                                              });
                                              }
                                              else if (e.code == PurchaseTicketsErrorType.NotEnoughTickets)
                                              {
                                                  PopupApi.ShowNotEnoughTickets(() => ShowPopup());
                                              }
                                              else if (e.code == PurchaseTicketsErrorType.PriceChanged)
                                              {
                                                  PopupApi.ShowPriceChanged(() => ShowPopup());
                                              }
                                              else if (e.code == PurchaseTicketsErrorType.UnknownError)
                                              {
                                                  PopupApi.ShowUnknownError(() => ShowPopup());
                                              }
                                              else if (e.code == PurchaseTicketsErrorType.UnknownRaffle)
                                              {
                                                  PopupApi.ShowUnknownRaffle(() => ShowPopup());
                                              }
                                              else
                                              {
                                                  // Any other code is only logged and no popup is
                                                  // shown.
                                                  UnityEngine.Debug.LogErrorFormat("[RaffleView.TryBuyTokens] Unrecognized error code: '{0}'!",
                                                                                   e.code.ToString());
                                              }
                                          });
        }

        /// <summary>
        /// Only chips and diamonds are copied into the client purse type.
        /// </summary>
        private nModule.nBackend.Payload.Purse Convert(Server.Generated.Payload.Purse purse)
        {
            return new nModule.nBackend.Payload.Purse {chips = purse.chips, diamonds = purse.diamonds};
        }
    }
}
