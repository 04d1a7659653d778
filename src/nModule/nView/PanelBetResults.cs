/*
 * Three bet slots, for player, tie and banker, that mirror RoomBaccarat.CurrentBetState. While
 * enabled the panel listens for bet-state changes and shows each non-zero stake or clears that
 * slot. Cancel clicks are forwarded to RoomBaccarat.CancelBet, and StartBetting and StopBetting
 * allow or withdraw the cancel buttons.
 */
using nModule.nStats;
using UnityEngine;

namespace nModule.nView
{
    public class PanelBetResults : MonoBehaviour
    {
        [SerializeField]
        private BetResultItem _playerBet;

        [SerializeField]
        private BetResultItem _tieBet;

        [SerializeField]
        private BetResultItem _bankerBet;

        private void Awake()
        {
            // The cancel handlers are bound once in Awake. Each slot clears itself after its
            // handler runs.
            _playerBet.AddListenerCancelBtn(() => { CancelBetValue(BetType.WIN_PLAYER); });
            _bankerBet.AddListenerCancelBtn(() => { CancelBetValue(BetType.WIN_BANKER); });
            _tieBet.AddListenerCancelBtn(() => { CancelBetValue(BetType.TIE); });
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // The panel listens to bet changes only while enabled. OnDisable removes the listener
            // if the room still exists.
            Game.Stats.RoomBaccarat.AddBetStateChangeListener(UpdateBetValues);
        }

        private void OnDisable()
        {
            if(Game.Stats.RoomBaccarat != null) Game.Stats.RoomBaccarat.RemoveBetStateChangeListener(UpdateBetValues);
        }

        public void Reset()
        {
            _playerBet.Reset();
            _tieBet.Reset();
            _bankerBet.Reset();
        }

        public void StopBetting()
        {
            // StopBetting forbids the cancel button for future stakes and hides any already
            // showing. StartBetting only allows it again, so buttons reappear at the next
            // SetBetValue.
            _playerBet.SetIsCanShowCancelBtn(false);
            _tieBet.SetIsCanShowCancelBtn(false);
            _bankerBet.SetIsCanShowCancelBtn(false);

            _playerBet.HideCancelBtn();
            _tieBet.HideCancelBtn();
            _bankerBet.HideCancelBtn();
        }

        public void StartBetting()
        {
            _playerBet.SetIsCanShowCancelBtn(true);
            _tieBet.SetIsCanShowCancelBtn(true);
            _bankerBet.SetIsCanShowCancelBtn(true);
        }

        private void UpdateBetValues()
        {
            var currentBet = Game.Stats.RoomBaccarat.CurrentBetState;

            // A zero stake clears its slot. A null bet state clears all three.
            if (currentBet != null)
            {
                if (currentBet.bankerWin != 0)
                    _bankerBet.SetBetValue(Utilz.ParseBetText(currentBet.bankerWin));
                else
                    _bankerBet.Reset();

                if (currentBet.playerWin != 0)
                    _playerBet.SetBetValue(Utilz.ParseBetText(currentBet.playerWin));
                else
                    _playerBet.Reset();

                if (currentBet.tie != 0)
                    _tieBet.SetBetValue(Utilz.ParseBetText(currentBet.tie));
                else
                    _tieBet.Reset();
            }
            else
            {
                Reset();
            }
        }

        private void CancelBetValue(BetType type)
        {
            // The room applies the cancel, and its cancel listeners, such as the table panel's,
            // rebuild the button locks.
            Game.Stats.RoomBaccarat.CancelBet(type);
        }
    }
}
