/*
 * Fills the raffle panel from the server and keeps the list in sync with push events for updated
 * and removed raffles. Raffles are sorted by their order field and then by the share of tickets
 * sold. The first item is reselected after each full load, language change or removal of the
 * selected raffle. Game statistics from the same service are copied into the broadcaster panel and
 * dialog state, and a trigger tells their views to redraw.
 */
using System;
using System.Linq;
using nModule.nView.nPopups;
using nState;
using BelteNor.Tools;
using Server;
using Server.Generated.Commands.LuckyStarz;
using Server.Generated.Payload;
using Server.Generated.Payload.LuckyStarz;
using UnityEngine;

namespace nModule.nView.nRaffle
{
    public class ModulePanelRaffle : ModuleVisible<nState.State.View.Panel.Raffle>
    {
        public RaffleView ListItem;

        RaffleResultant mResultant = null;
        /// <summary>
        /// Keeps one RaffleView per raffle, matched by raffle id. Its items list is what selection
        /// and removal work on.
        /// </summary>
        ListView<Raffle, RaffleView> mProductList = null;

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.PANEL.raffle);
            // A language change reselects the first item, e.g. so its view is redrawn with the new
            // texts.
            STATE.localization.lang.Watch((LangCode l) => { SelectFirstItem(); });


            Ready();

            mResultant = new RaffleResultant();

            // Arguments: item template, a binder that sets the model on a view, an id match for
            // updates, and the sort comparer.
            mProductList = new ListView<Raffle, RaffleView>(
             ListItem,
             (li, vi) => { vi.Model = li; },
             (li, vi) => { return li.info.id.Equals(vi.Model.info.id); },
             (vil, vir) =>
             {
                 // sort by order first, then by share of tickets sold
                 if (vil.Model.info.order != vir.Model.info.order)
                 {
                     return (vil.Model.info.order.CompareTo(vir.Model.info.order));
                 }
                 else
                 {
                     // Arguments are swapped so the larger share sold comes first, e.g. with equal
                     // order 80 of 100 sold sorts before 30 of 100.
                     return TokensSoldNormalized(vir.Model).CompareTo(TokensSoldNormalized(vil.Model));
                 }
             }
         );


            SelectFirstItem();

            ServerApi.LuckyStarz.OnRaffleUpdated((RaffleUpdated e) =>
            {
                // Update returns false when no view matches the raffle id, so an unknown raffle is
                // added instead.
                if (!mProductList.Update(e.raffle))
                {
                    mProductList.Add(e.raffle, updateView: true);
                }
            });

            ServerApi.LuckyStarz.OnRaffleRemoved((RaffleRemoved e) =>
            {
                // An id not in the list gives null, which RemoveRaffle ignores.
                RaffleView raffle = mProductList.Items.Where(rv => rv.Model.info.id.Equals(e.raffleId)).FirstOrDefault();
                RemoveRaffle(raffle);
            });

            ServerApi.LuckyStarz.OnGameStats((GameStats stats) =>
            {
                nState.State.View.Panel.Broadcaster panelBroadcaster = Game.STATE.VIEW.PANEL.broadcaster;

                panelBroadcaster.dealerId = stats.dealer.dealerId;
                panelBroadcaster.dealerName = stats.dealer.name;
                panelBroadcaster.diamonds = stats.currentGiftedDiamonds.ToString();
                panelBroadcaster.viewers = stats.currentPlayersCount.ToString();
                panelBroadcaster.dealerPhotoUrl = stats.dealer.thumbnailUrl;

                // The top diamond spender is optional. Without one the gift fields are cleared so
                // the view does not show the previous spender.
                panelBroadcaster.hasGift = (stats.maxDiamondSpender != null);
                if (panelBroadcaster.hasGift)
                {
                    panelBroadcaster.giftCount = (int)stats.maxDiamondSpender.diamonds;
                    panelBroadcaster.giftPlayerId = stats.maxDiamondSpender.player.id;
                    panelBroadcaster.giftLeague = stats.maxDiamondSpender.player.leagueId;
                    panelBroadcaster.giftNickname = stats.maxDiamondSpender.player.nickname;
                    panelBroadcaster.giftAvatarUrl = stats.maxDiamondSpender.player.avatarUrl;
                }
                else
                {
                    /* Set default values */
                    panelBroadcaster.giftCount = 0;
                    panelBroadcaster.giftPlayerId = null;
                    panelBroadcaster.giftLeague = null;
                    panelBroadcaster.giftNickname = null;
                    panelBroadcaster.giftAvatarUrl = null;
                }
                // trigger update view - sets all properties to be shown
                panelBroadcaster.setData.Trigger();


                // The dialog copy gets only the dealer name and social links, with no trigger.
                nState.State.View.Dialog.Broadcaster dialogBroadcaster = Game.STATE.VIEW.DIALOG.broadcaster;
                dialogBroadcaster.dealerName = stats.dealer.name;
                dialogBroadcaster.facebookUrl = stats.dealer.facebookUrl;
                dialogBroadcaster.instagramUrl = stats.dealer.instagramUrl;
            });
        }

        protected void OnEnable()
        {
            // Each time the panel is enabled the full active list is fetched again and applied,
            // and the first item is selected. On error the list from before is kept and only
            // logged.
            ServerApi.LuckyStarz.GetActiveAsk((GetActiveAsk.onSuccess s) =>
            {
                mProductList.Apply(s.raffles, updateView: true);
                SelectFirstItem();
            },
            (GetActiveAsk.onError e) =>
            {
                Debug.LogErrorFormat("[ModulePanelRaffle.OnEnable] Not possible to get list of ruffles because of error code: '{0}'", e.code.ToString());
            });
        }   

        public void RemoveRaffle(RaffleView raffle)
        {
            if (raffle != null)
            {
                // The raffle leaves the list before the next selection is made, so the first item
                // selected is never the removed one.
                var wasSelected = raffle.IsSelected;
                mProductList.RemoveItem(raffle);

                if (wasSelected)
                {
                    // if selected show Info
                    PopupApi.ShowRaffleRemoved();

                    // Automatically select first item in the list
                    SelectFirstItem();

                    // Set first page to be visible (simulate click on first item in the list)
                    SetFirstPage();
                }
            }
        }

        private void SelectFirstItem()
        {
            // An empty list leaves nothing selected.
            if (mProductList.Items.Any())
            {
                mProductList.Items.FirstOrDefault().IsSelected = true;
            }
        }

        private void SetFirstPage()
        {
            // Only the first ScrollSnap among the children is reset. Without one, nothing happens.
            ScrollSnap ss = GetComponentInChildren<ScrollSnap>();
            if (ss != null)
            {
                ss.SnapTo(0);
            }
        }

        private float TokensSoldNormalized(Raffle raffle)
        {

            float itemSold = raffle.status.ticketsSold;
            // Total is tickets sold plus tickets left, so the result is the fraction sold, e.g. 25
            // sold and 75 left give 0.25.
            float itemTotal = raffle.status.ticketsSold + raffle.status.ticketsLeft;
            return (itemSold / itemTotal);

        }
    }
}
