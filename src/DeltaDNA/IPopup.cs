/*
 * Defines the popup contract: a caller passes a configuration dictionary to Prepare, then calls
 * Show and Close, while events mark each lifecycle stage; Dismiss and Action carry PopupEventArgs,
 * the same type the OnDismiss and OnAction methods take.
 */
using System.Collections.Generic;
using System;

namespace DeltaDNA
{
    public interface IPopup
    {
        event EventHandler BeforePrepare;

        event EventHandler AfterPrepare;

        event EventHandler BeforeShow;

        event EventHandler BeforeClose;

        event EventHandler AfterClose;

        event EventHandler<PopupEventArgs> Dismiss;

        event EventHandler<PopupEventArgs> Action;


        void Prepare(Dictionary<string, object> configuration);

        void Show();
        
        void Close();

        void OnDismiss(PopupEventArgs eventArgs);

        void OnAction(PopupEventArgs eventArgs);
    }
}
