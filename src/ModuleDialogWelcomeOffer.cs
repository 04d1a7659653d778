/*
 * Drives the welcome-offer dialog from shared state. Once the store reports it is initialized, it
 * fills the item rows from the store's special items and marks the offer ready. TryShow then makes
 * the dialog visible at most once, and only after the tutorial has started and while the offer is
 * not done. While the offer's end time is later than the app clock and the store has no error, it
 * raises the flags that shrink the lobby top panel and show the profile sale button.
 * HideLobbyTimer lowers those flags and resets the end time to -1. A store error or the stored
 * done flag retires the offer, and a coroutine counts the seconds the dialog is on screen for the
 * deltaDna hide report.
 */
using System;
using UnityEngine;
using static nModule.nBackend.Payload;
using nModule.nView;
using nState;
using UnityEngine.UI;

public class ModuleDialogWelcomeOffer : ModuleDialog<State.View.Dialog.WelcomeOffer>
{
    public ModuleDialogWelcomeOfferItem[] items;
    public Button[] buyButtons;

    /// <summary>
    /// Whole seconds counted by VisibleTimer since the last OnEnable.
    /// </summary>
    private int secondsVisible;

    /// <summary>
    /// Handle of the running VisibleTimer. It is null when no count is running, which OnDisable
    /// uses to report a hide only once.
    /// </summary>
    private Coroutine coVisibleTimer;

    protected override void OnRegister()
    {
        BindState(STATE.VIEW.DIALOG.welcomeOffer);

        // Every successful auth clears the lobby sale flags and the end time.
        STATE.connection.authOk.Watch(HideLobbyTimer);
        state.tryShow.Watch(TryShow);
        state.hideLobbyTimer.Watch(HideLobbyTimer);
        // Any new end time re-checks whether the lobby sale flags should be raised.
        state.endTime.Watch((time) => {
            TryShowLobbyTimer();
        });

        // SetData runs before readyToShow is set. A null item array inside SetData sets
        // readyToShow false, but the next line sets it true again.
        STATE.store.isInitialized.Watch(true, (isInitialized) => {
            if (isInitialized)
            {
                SetData();
                TryShowLobbyTimer();
                state.readyToShow.val = true;
            }
        });

        // Fires once. The first store error retires the offer: flags cleared, not ready, counted
        // as already shown, stored as done, and hidden.
        STATE.store.error.WatchOneTime((er) => {
            HideLobbyTimer();
            state.readyToShow.val = false;
            state.didShowAtStart = true;
            // Setting the stored done flag also fires the watch below, which runs CloseOffer.
            STATE.storage.welcomeOfferDone.val = true;
            state.visible.val = false;
        });

        // This locks or unlocks the buy button of every item row. It does not touch the buyButtons
        // array.
        state.blockBuyButtons.Watch((block) => {
            foreach (var item in items)
            {
                item.btnBuy.interactable = !block;
            }
        });

        // The value is ignored, so any change of the done flag closes the offer.
        STATE.storage.welcomeOfferDone.Watch((isDone) => {
            CloseOffer();
        });

        Ready(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Any showing counts as the one start-up showing, so later TryShow calls return early.
        state.didShowAtStart = true;
        STATE.deltaDna.welcomeOffer.PanelShow();
        // The count restarts from 0 on every enable.
        coVisibleTimer = StartCoroutine(VisibleTimer());

        if (state.endTime != null)
        {
            // The end time is a Unix timestamp converted to a DateTime, and the lobby flags are
            // only re-checked while it is still ahead of the app clock.
            if (STATE.app.pTimeNow.val.Ticks < Utilz.UnixTimeStampToDateTime(state.endTime.val).Ticks)
            {
                TryShowLobbyTimer();
            }
        }
    }

    private void OnDisable()
    {
        // Closing the dialog re-evaluates the sale-button flags, so an unexpired offer stays
        // advertised in the lobby.
        TryShowLobbyTimer();

        if (coVisibleTimer != null)
        {
            STATE.deltaDna.welcomeOffer.PanelHide(secondsVisible);
            StopCoroutine(coVisibleTimer);
            coVisibleTimer = null;
        }
    }

    /// <summary>
    /// Counts up once per second until OnDisable stops it. A dialog closed after 2.5 seconds
    /// reports 2.
    /// </summary>
    private System.Collections.IEnumerator VisibleTimer()
    {
        secondsVisible = 0;
        while(true)
        {
            yield return new WaitForSeconds(1f);
            secondsVisible++;
        }
    }

    private void TryShow()
    {
        // TryShow skips if the offer was already shown, is done, the tutorial has not started, or
        // the store data is not ready.
        if (state.didShowAtStart
            || STATE.storage.welcomeOfferDone.val
            || STATE.storage.tutorial.val == (int)nModule.Game.TutorialState.NotStarted
            || !state.readyToShow.val)
        {
            return;
        }
        
        state.didShowAtStart = true;
        state.visible.val = true;
    }

    /// <summary>
    /// Marks the offer as shown and clears the lobby flags before hiding, so it cannot reappear
    /// through TryShow.
    /// </summary>
    private void CloseOffer()
    {
        state.didShowAtStart = true;
        HideLobbyTimer();
        state.visible.val = false;
    }

    private void SetData()
    {
        // A null array means no offer data, so the dialog is kept from showing.
        StoreItem[] storeItems = STATE.store.module.GetSpecialItemArray();
        if (storeItems == null)
        {
            state.readyToShow.val = false;
            return;
        }

        // Store items map by index onto the item rows, so items must have at least as many entries
        // as storeItems. A null entry leaves its row unchanged and only logs a warning.
        for (var i = 0; i < storeItems.Length; i++)
        {
            if (storeItems[i] != null)
            {
                items[i].SetData(storeItems[i]);
            }
            else
            {
                Debug.LogWarning("SetData: Item " + i + " is null");
            }
        }
        
        // Filling the rows requests a show attempt through the tryShow trigger.
        state.tryShow.Trigger();
    }

    private void TryShowLobbyTimer()
    {
        // The flags are lowered on any store error, a finished offer, or a missing end-time
        // holder.
        if (STATE.store.error.val != State.StoreError.none || STATE.storage.welcomeOfferDone.val || state.endTime == null)
        {
            HideLobbyTimer();
            return;
        }
            
        DateTime timeNow = STATE.app.pTimeNow.val;
        int timeOffer = state.endTime.val;

        // An expired offer lowers the flags. The reset value -1 converts to a moment before now,
        // so it always lands here.
        if (timeNow.Ticks >= Utilz.UnixTimeStampToDateTime(timeOffer).Ticks)
        {
            HideLobbyTimer();
            return;
        }
        
        STATE.VIEW.WINDOW.lobby.shrinkTopPanel.val = true;
        STATE.VIEW.PANEL.profile.showBtnSale.val = true;
    }

    private void HideLobbyTimer()
    {
        // Storing -1 makes every later check treat the offer as expired.
        state.endTime.val = -1;
        STATE.VIEW.PANEL.profile.showBtnSale.val = false;
        STATE.VIEW.WINDOW.lobby.shrinkTopPanel.val = false;
    }
}
