/*
 * Ticket purchase popup for one raffle, offering three bundles: one ticket, 25 tickets, or every
 * remaining ticket. Setting Model fills the bindable title, counts, prices and availability flags,
 * plus a remaining-tickets line, from the raffle's status and per-ticket diamond price. Each buy
 * button and Close runs its callback, if one is assigned, and then hides the view. OnShow clears
 * all four callbacks, so they must be assigned after the popup is shown.
 */
using BelteNor.Binding;
using System;

namespace nModule.nView.nPopups
{
    public class ViewRaffleTicketBuy : View
    {
        private global::Server.Generated.Payload.LuckyStarz.Raffle mModel;

        /// <summary>
        /// The three flags cover, in order, a single ticket, 25 tickets and all remaining tickets.
        /// The count and price fields use the same index order.
        /// </summary>
        private bool mItem0Active;
        private bool mItem1Active;
        private bool mItem2Active;

        private string mTitle = string.Empty;
        private string mItemCount0 = string.Empty;
        private string mItemCount1 = string.Empty;
        private string mItemCount2 = string.Empty;
        private string mItemPrice0 = string.Empty;
        private string mItemPrice1 = string.Empty;
        private string mItemPrice2 = string.Empty;
        private string mInfo = string.Empty;

        [Bindable]
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                RaisePropertyChanged(MemberName.Init<string>(() => Title));
            }
        }

        [Bindable]
        public string Info
        {
            get { return mInfo; }
            set
            {
                mInfo = value;
                RaisePropertyChanged(MemberName.Init<string>(() => Info));
            }
        }

        [Bindable]
        public string ItemCount0
        {
            get { return mItemCount0; }
            set
            {
                mItemCount0 = value;
                RaisePropertyChanged(MemberName.Init<string>(() => ItemCount0));
            }
        }

        [Bindable]
        public string ItemCount1
        {
            get { return mItemCount1; }
            set
            {
                mItemCount1 = value;
                RaisePropertyChanged(MemberName.Init<string>(() => ItemCount1));
            }
        }

        [Bindable]
        public string ItemCount2
        {
            get { return mItemCount2; }
            set
            {
                mItemCount2 = value;
                RaisePropertyChanged(MemberName.Init<string>(() => ItemCount2));
            }
        }

        [Bindable]
        public bool Item0Active
        {
            get { return mItem0Active; }
            set
            {
                mItem0Active = value;
                RaisePropertyChanged(MemberName.Init<bool>(() => Item0Active));
            }
        }

        [Bindable]
        public bool Item1Active
        {
            get { return mItem1Active; }
            set
            {
                mItem1Active = value;
                RaisePropertyChanged(MemberName.Init<bool>(() => Item1Active));
            }
        }

        [Bindable]
        public bool Item2Active
        {
            get { return mItem2Active; }
            set
            {
                mItem2Active = value;
                RaisePropertyChanged(MemberName.Init<bool>(() => Item2Active));
            }
        }

        [Bindable]
        public string ItemPrice0
        {
            get { return mItemPrice0; }
            set
            {
                mItemPrice0 = value;
                RaisePropertyChanged(MemberName.Init<string>(() => ItemPrice0));
            }
        }

        [Bindable]
        public string ItemPrice1
        {
            get { return mItemPrice1; }
            set
            {
                mItemPrice1 = value;
                RaisePropertyChanged(MemberName.Init<string>(() => ItemPrice1));
            }
        }

        [Bindable]
        public string ItemPrice2
        {
            get { return mItemPrice2; }
            set
            {
                mItemPrice2 = value;
                RaisePropertyChanged(MemberName.Init<string>(() => ItemPrice2));
            }
        }

        public global::Server.Generated.Payload.LuckyStarz.Raffle Model
        {
            set { ModelSet(value); }
            get { return mModel; }
        }

        /// <summary>
        /// Runs the single-ticket callback. The view hides whether or not a callback was set, and
        /// the same holds for the other two bundles and Close.
        /// </summary>
        public void BuyItem0()
        {
            if (OnBuyItem0 != null) OnBuyItem0();
            Hide();
        }

        public void BuyItem1()
        {
            if (OnBuyItem1 != null) OnBuyItem1();
            Hide();
        }

        public void BuyItem2()
        {
            if (OnBuyItem2 != null) OnBuyItem2();
            Hide();
        }

        public void Close()
        {
            if (OnClose != null) OnClose();
            Hide();
        }

        public System.Action OnBuyItem0 { get; set; }

        public System.Action OnBuyItem1 { get; set; }

        public System.Action OnBuyItem2 { get; set; }

        public System.Action OnClose { get; set; }

        public override void OnShow()
        {
            OnBuyItem0 = null;
            OnBuyItem1 = null;
            OnBuyItem2 = null;
            OnClose = null;
        }

        /// <summary>
        /// model, its info and its status must be non-null. Each bindable setter below raises its
        /// own change notice, so bound widgets update one field at a time.
        /// </summary>
        private void ModelSet(global::Server.Generated.Payload.LuckyStarz.Raffle model)
        {
            mModel = model;
            // The raffle name goes through the localization lookup instead of being shown raw.
            Title = Game.STATE.localization.actionGetTextFromObj(mModel.info.name);
            ItemCount0 = string.Format("1 {0}", SetLocal("TxtToken"));
            ItemCount1 = string.Format("25 {0}", SetLocal("TxtTokens"));
            // The third bundle buys out the raffle, so its count is the current ticketsLeft value.
            ItemCount2 = string.Format("{0} {1}", model.status.ticketsLeft, SetLocal("TxtTokens"));
            // A bundle is enabled only when enough tickets remain. With 10 left, the single and
            // buy-all bundles are active and the 25 bundle is not. The first and third bundles use
            // the same test, ticketsLeft >= 1.
            Item0Active = model.status.ticketsLeft >= 1;
            Item1Active = model.status.ticketsLeft >= 25;
            Item2Active = model.status.ticketsLeft >= 1;
            // Prices scale diamondsPerTicket by bundle size. At 5 diamonds per ticket with 10
            // left, Utilz.ShowStats receives 5, 125 and 50.
            ItemPrice0 = Utilz.ShowStats(model.diamondsPerTicket, false);
            ItemPrice1 = Utilz.ShowStats(model.diamondsPerTicket * 25f, false);
            ItemPrice2 = Utilz.ShowStats(model.diamondsPerTicket * model.status.ticketsLeft, false);
            // Shows remaining tickets over total. With 10 left and 30 sold this gives "10/40"
            // followed by the TxtToGo text.
            Info = string.Format("{0}/{1} {2}", model.status.ticketsLeft, (model.status.ticketsSold + model.status.ticketsLeft), SetLocal("TxtToGo"));
        }
    }
}
