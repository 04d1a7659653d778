/*
 * Presents one raffle through bindable properties: setting Model turns the server Raffle into
 * display strings, a progress fraction, a state from States, timers and loaded icons, and then
 * rebinds the UI. Through Ref a view can feed a second RaffleView while its Toggle is on; the
 * referenced view gets the model and the already loaded sprites copied in, with its own icon
 * loading and its timer-driven removal turned off. The buy button opens the purchase popups
 * through a RafflePurchaser made on first use. Each bindable setter stores its value and raises a
 * change notice named through MemberName.Init.
 */
using System;
using nModule.nView.nPopups;
using BelteNor.Binding;
using BelteNor.Tools;
using Server.Generated.Payload.LuckyStarz;
using UnityEngine;
using UnityEngine.UI;
using Extensions = BelteNor.Tools.Extensions;
using Math = System.Math;

namespace nModule.nView.nRaffle
{
    public class RaffleView : PropertyBindableBehaviourBase
    {
        /// <summary>
        /// Chosen in ModelSet: Buy while tickets are left; once sold out, Finished if the raffle
        /// has an end time, Progress if it only has a start time, otherwise Sold.
        /// </summary>
        public enum States
        {
            Buy,
            Sold,
            Progress,
            Finished,
        }

        /// <summary>
        /// The view fed from this one while it is selected; may be null.
        /// </summary>
        public RaffleView   Ref;
        /// <summary>
        /// Turned off on a Ref target so it shows copied sprites instead of loading its own.
        /// </summary>
        private bool        AutoLoadIcons   = true;
        /// <summary>
        /// Turned off on a Ref target so its finished countdown does not remove it from the raffle
        /// panel.
        /// </summary>
        private bool        ProcessTimers   = true;
        public bool         mHasTicketsYours;

        private RafflePurchaser mPurchaser;
        private Timer           mTimer;
        private Countdown       mCountdown;
        private States          mState;
        private Raffle          mModel;
        private float           mProgressNormalized;
        private Sprite          mIcon;
        private Sprite          mWinnerIcon;

        /// <summary>
        /// Last requested URLs; empty means nothing requested yet, so any non-empty first URL
        /// starts a load.
        /// </summary>
        private string mIconUrl         = string.Empty;
        private string mWinnerIconUrl   = string.Empty;
        private string mProductName     = string.Empty;
        private string mRoundTime       = string.Empty;
        private string mEndIn           = string.Empty;
        private string mProgressPercent = string.Empty;
        private string mProgressParts   = string.Empty;
        private string mTicketsToGo     = string.Empty;
        private string mTicketsYours    = string.Empty;
        private string mWinnerName      = string.Empty;
        private string mTokenNumber     = string.Empty;

        // the following properties has been created only for binding purposes!
        [Bindable]
        public Enum State
        {
            get { return mState; }
            set
            {
                // The unboxing cast throws if the value is not a States member.
                mState = (States) value;
                RaisePropertyChanged(MemberName.Init(() => State));
            }
        }

        [Bindable]
        public string ProductName
        {
            get
            {
                return mProductName;
            }
            set
            {
                mProductName = value;
                RaisePropertyChanged(MemberName.Init(() => ProductName));
            }
        }

        [Bindable]
        public string RoundTime
        {
            get
            {
                return mRoundTime;
            }
            set
            {
                mRoundTime = value;
                RaisePropertyChanged(MemberName.Init(() => RoundTime));
            }
        }

        [Bindable]
        public string EndIn
        {
            get
            {
                return mEndIn;
            }
            set
            {
                mEndIn = value;
                RaisePropertyChanged(MemberName.Init(() => EndIn));
            }
        }

        [Bindable]
        public float ProgressNormalized
        {
            get
            {
                return mProgressNormalized;
            }
            set
            {
                mProgressNormalized = value;
                RaisePropertyChanged(MemberName.Init(() => ProgressNormalized));
            }
        }

        [Bindable]
        public string ProgressPercent
        {
            get
            {
                return mProgressPercent;
            }
            set
            {
                mProgressPercent = value;
                RaisePropertyChanged(MemberName.Init(() => ProgressPercent));
            }
        }

        [Bindable]
        public string ProgressParts
        {
            get
            {
                return mProgressParts;
            }
            set
            {
                mProgressParts = value;
                RaisePropertyChanged(MemberName.Init(() => ProgressParts));
            }
        }

        [Bindable]
        public string TicketsToGo
        {
            get
            {
                return mTicketsToGo;
            }
            set
            {
                mTicketsToGo = value;
                RaisePropertyChanged(MemberName.Init(() => TicketsToGo));
            }
        }

        [Bindable]
        public string TicketsYours
        {
            get
            {
                return mTicketsYours;
            }
            set
            {
                mTicketsYours = value;
                RaisePropertyChanged(MemberName.Init(() => TicketsYours));
            }
        }

        [Bindable]
        public bool HasTicketsYours
        {
            get
            {
                return mHasTicketsYours;
            }
            set
            {
                mHasTicketsYours = value;
                RaisePropertyChanged(MemberName.Init(() => HasTicketsYours));
            }
        }

        [Bindable]
        public Sprite Icon
        {
            get
            {
                return mIcon;
            }
            set
            {
                mIcon = value;
                RaisePropertyChanged(MemberName.Init(() => Icon));
            }
        }

        [Bindable]
        public Sprite WinnerIcon
        {
            get
            {
                return mWinnerIcon;
            }
            set
            {
                mWinnerIcon = value;
                RaisePropertyChanged(MemberName.Init(() => WinnerIcon));
            }
        }

        [Bindable]
        public string WinnerName
        {
            get
            {
                return mWinnerName;
            }
            set
            {
                mWinnerName = value;
                RaisePropertyChanged(MemberName.Init(() => WinnerName));
            }
        }

        [Bindable]
        public string TokenNumber
        {
            get
            {
                return mTokenNumber;
            }
            set
            {
                mTokenNumber = value;
                RaisePropertyChanged(MemberName.Init(() => TokenNumber));
            }
        }

        /// <summary>
        /// Setting runs ModelSet, which reads model.info and model.status at once, so the value
        /// must not be null.
        /// </summary>
        public Raffle Model
        {
            get
            {
                return mModel;
            }
            set
            {
                ModelSet(value);
            }
        }

        /// <summary>
        /// Read from and written to the Toggle on this GameObject; reads false when there is none.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return IsSelectedGet();
            }
            set
            {
                IsSelectedSet(value);
            }
        }

        public void OnClick(bool state)
        {
            // Toggle callback: only turning on counts, which logs the choice and fills Ref.
            if (!state)
            {
                return;
            }

            nModule.nDeltaDna.DnaEventRaffle.RaffleChosen(Model);
            RefreshReferencedView(Model);
        }

        public void OnInfoClick()
        {
            PopupApi.ShowRaffleTicketInfo(mModel, () => {
                                                      // The first callback asks the rules dialog to show
                                                      // the raffle section; no second callback is given.
                                                      Game.STATE.VIEW.DIALOG.rules.showRulesFor.SetByForce("raffle");
                                                  }, null);
        }

        public void OnBuyTokens()
        {
            if (mPurchaser == null)
            {
                // Made once and kept; it reads Model on each call, so later model changes are
                // seen.
                mPurchaser = new RafflePurchaser(this);
            }

            mPurchaser.ShowPopup();
        }

        private void ModelSet(Raffle model)
        {
            mModel                = model;
            // The raffle name goes through the localization lookup that takes an object.
            ProductName           = Game.STATE.localization.actionGetTextFromObj.Invoke(model.info.name);
            ProgressNormalized    = GetProgressNormalized(mModel);
            // Floored, e.g. 37 sold of 40 gives 0.925 and shows 92%.
            ProgressPercent       = string.Format("{0}%", Mathf.Floor(ProgressNormalized * 100));
            // The total is sold plus left, e.g. 37 sold and 3 left shows 37 / 40.
            ProgressParts         = string.Format("{0} / {1}", mModel.status.ticketsSold, mModel.status.ticketsSold + mModel.status.ticketsLeft);
            TicketsToGo           = model.status.ticketsLeft.ToString();

            // A count of zero shows the localized done text instead of 0.
            if (TicketsToGo.Equals("0"))
            {
                TicketsToGo = SetLocale("TxtDone");
            }

            TicketsYours   = model.myTickets.ToString();
            HasTicketsYours = model.myTickets > 0;

            if (model.winner != null)
            {
                WinnerName = model.winner.profile.nickname;
            }

            // Shows an ellipsis until a winner exists.
            TokenNumber = "...";

            if (model.winner != null)
            {
                TokenNumber = model.winner.ticket.ToString();
            }

            if (model.status.ticketsLeft + model.status.ticketsSold == 0)
            {
                Debug.LogError("[RaffleView.ModelSet] Following situation shouldn't be possible: 'ticketsLeft+ticketsSold=0'!");
                // A zero total is logged as an error and shown as Buy.
                State = States.Buy;
            }
            else if (model.status.ticketsLeft > 0)
            {
                State = States.Buy;
            }
            else if (model.status.ticketsLeft == 0)
            {
                // e.g. no tickets left, startAt set and endAt still 0 gives Progress.
                if (model.status.endAt > 0)
                {
                    State = States.Finished;
                }
                else if (model.status.startAt > 0)
                {
                    State = States.Progress;
                }
                else
                {
                    State = States.Sold;
                }
            }

            // Timers and icons read the new State and model, and the Ref copy and full rebind come
            // last so they pick up every new value.
            RefreshTimers();
            RefreshIcons();
            RefreshReferencedViewIfSelected();
            MakeBindReadyAndRebindAll();
        }

        private void RefreshTimers()
        {
            // Old timers are stopped first so a model change never leaves two running.
            StopAllTimers();

            if ((States) State == States.Finished)
            {
                // Counts down to five minutes after endAt, measured against DateTime.Now.
                var timeSpan = Utilz.UnixTimeStampToDateTime(Model.status.endAt) + new TimeSpan(0, 5, 0) - DateTime.Now;

                mCountdown = new Countdown(timeSpan,
                                           t => { EndIn = string.Format("{0} {1}", SetLocale("TxtEndIn"), Extensions.ToMinuteSecond(t)); },
                                           () => {
                                               // At zero the countdown clears itself and, unless
                                               // this is a Ref target, asks the parent raffle panel
                                               // to remove this view.
                                               mCountdown = null;

                                               if (ProcessTimers)
                                               {
                                                   GetComponentInParent<ModulePanelRaffle>().RemoveRaffle(this);
                                               }
                                           });
            }
            else if ((States) State == States.Buy)
            {
                // Started from availableFrom; each tick writes the round time text as hours,
                // minutes and seconds.
                mTimer = new Timer(Utilz.UnixTimeStampToDateTime(Model.info.availableFrom),
                                   t => {
                                       RoundTime = string.Format("{0} {1}", SetLocale("TxtRoundTime"), Extensions.ToHourMinuteSecond(t));
                                   });
            }
        }

        private void StopAllTimers()
        {
            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer = null;
            }

            if (mCountdown != null)
            {
                mCountdown.Stop();
                mCountdown = null;
            }
        }

        private void RefreshIcons()
        {
            if (AutoLoadIcons)
            {
                // Loads only when the first image URL changed, so a refresh with the same image
                // keeps its sprite.
                if (!mIconUrl.Equals(mModel.info.images[0]))
                {
                    Icon    = null;
                    mIconUrl = mModel.info.images[0];

                    // The callback runs later; if the URL changed meanwhile, the slower earlier
                    // load is dropped.
                    var url = mIconUrl;

                    SpriteLoader.Instance.Load(mIconUrl, s => {
                                                             if (!mIconUrl.Equals(url)) return;
                                                             Icon = s;
                                                             RefreshReferencedViewIfSelected();
                                                         });
                }

                // No winner clears the avatar and its URL, so a later winner's avatar is loaded.
                if (mModel.winner == null)
                {
                    WinnerIcon       = null;
                    mWinnerIconUrl = string.Empty;
                }
                else if (!mWinnerIconUrl.Equals(mModel.winner.profile.avatarUrl))
                {
                    WinnerIcon       = null;
                    mWinnerIconUrl = mModel.winner.profile.avatarUrl;

                    SpriteLoader.Instance.Load(mWinnerIconUrl, s => {
                                                                   WinnerIcon = s;
                                                                   RefreshReferencedViewIfSelected();
                                                               });
                }
            }
        }

        private void IsSelectedSet(bool isselected)
        {
            // Ref is filled on every change, selected or not, before the Toggle is set.
            RefreshReferencedView(Model);

            var toggle = GetComponent<Toggle>();

            if (toggle != null)
            {
                toggle.isOn = isselected;
            }
        }

        private bool IsSelectedGet()
        {
            var toggle = GetComponent<Toggle>();
            return toggle != null ? toggle.isOn : false;
        }

        private void RefreshReferencedViewIfSelected()
        {
            // Called after model and icon updates so the referenced view follows only the selected
            // item.
            if (IsSelected && Ref != null)
            {
                RefreshReferencedView(Model);
            }
        }

        private void RefreshReferencedView(Raffle model)
        {
            if (Ref == null)
            {
                return;
            }

            // The flags go off before Model is set, so the copy's ModelSet skips icon loads and
            // its countdown never removes it.
            Ref.AutoLoadIcons = false;
            Ref.ProcessTimers = false;
            Ref.Model         = Model;
            // Sprites are shared from this view and may still be null mid-load; the load callbacks
            // call in again once a sprite arrives.
            Ref.Icon          = Icon;
            Ref.WinnerIcon    = WinnerIcon;
        }

        private string SetLocale(string key)
        {
            // Looks the key up through the localization state's text action.
            return Game.STATE.localization.actionGetText.Invoke(key);
        }

        /// <summary>
        /// Sold divided by sold plus left, or 0 when that total is zero or less, e.g. 10 of 40
        /// gives 0.25.
        /// </summary>
        private float GetProgressNormalized(Raffle raffle)
        {
            float sold  = raffle.status.ticketsSold;
            float total = raffle.status.ticketsSold + raffle.status.ticketsLeft;

            if (total <= 0.0f)
            {
                return 0.0f;
            }

            return Math.Abs(sold / total);
        }
    }
}
