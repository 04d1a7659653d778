/*
 * Popup listing the ticket numbers the server reports under myTickets for one raffle. Setting
 * Model fills the localized name and description, empties the ticket list and requests the
 * raffle's info by id. On success each entry becomes a TicketInfo shown by a ViewTicketInfoItem;
 * on error only a log line is written and the list stays empty. Close and Rules run their
 * callbacks, which are cleared on each show, and then hide the view.
 */
using BelteNor.Binding;
using BelteNor.Tools;
using System;
using System.Linq;
using UnityEngine;

namespace nModule.nView.nPopups
{
    public class ViewTicketInfo : View
    {
        private global::Server.Generated.Payload.LuckyStarz.Raffle mModel;

        private ListView<TicketInfo, ViewTicketInfoItem> mTicketList;

        private string mName = string.Empty;
        private string mInfo = string.Empty;

        [Bindable]
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                RaisePropertyChanged(MemberName.Init<string>(() => Name));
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

        public global::Server.Generated.Payload.LuckyStarz.Raffle Model
        {
            set { ModelSet(value); }
            get { return mModel; }
        }

        public void Close()
        {
            if (OnClose != null) OnClose();
            Hide();
        }

        public void Rules()
        {
            if (OnRules != null) OnRules();
            Hide();
        }

        public System.Action OnClose { get; set; }
        public System.Action OnRules { get; set; }

        public override void OnShow()
        {
            base.OnShow();
            OnClose = null;
            OnRules = null;
        }

        private void ModelSet(global::Server.Generated.Payload.LuckyStarz.Raffle model)
        {
            mModel = model;
            Name = Game.STATE.localization.actionGetTextFromObj(model.info.name);
            Info = Game.STATE.localization.actionGetTextFromObj(model.info.info);
            // Created with the first model only. Passing true lets the template item be found even
            // while it is inactive, and each added TicketInfo reaches its row through
            // ViewTicketInfoItem.Model.
            if (mTicketList == null) mTicketList = new ListView<TicketInfo, ViewTicketInfoItem>(GetComponentInChildren<ViewTicketInfoItem>(true),
                (TicketInfo li, ViewTicketInfoItem vi) =>
                {
                    vi.Model = li;
                });
            // Emptied before the request is sent, so the previous raffle's tickets are removed
            // before the response callback adds the new ones.
            mTicketList.Clear();
            Server.ServerApi.LuckyStarz.GetRaffleInfoAsk(model.info.id,
                (Server.Generated.Commands.LuckyStarz.GetRaffleInfoAsk.onSuccess s) =>
                {
                    mTicketList.Add(s.myTickets.Select(t => { return new TicketInfo(t); }), true);
                },
                (Server.Generated.Commands.LuckyStarz.GetRaffleInfoAsk.onError e) =>
                {
                    Debug.LogErrorFormat("[ViewTicketInfo.ModelSet] 'GetRaffleInfoAsk' returns error!");
                });
        }

        /// <summary>
        /// Wraps one ticket number so it can serve as a list item model.
        /// </summary>
        public class TicketInfo
        {
            public long Number;
            public TicketInfo(long number)
            {
                Number = number;
            }
        }
    }
}
