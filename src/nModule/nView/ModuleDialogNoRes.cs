/*
 * Not-enough-resources popup with two variants, chips and diamonds, sharing one window. Each
 * watched trigger picks its variant by toggling the matching title, message and buy button, then
 * shows the view. Closing goes through the popup's hide tween, whose OnHide callback hides the
 * view.
 */
using static nState.State.View.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModuleDialogNoRes : ModuleVisible<NoRes>
    {
        public Button[] btnClose;
        public Text txtTitleChips;
        public Text txtTitleDiamonds;
        public Text txtMessageChips;
        public Text txtMessageDiamonds;
        public Button btnBuyChips;
        public Button btnBuyDiamonds;
        
        public TweenPopup tweenPopup;

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.noRes);
            
            Ready(false);

            state.showNoChips.Watch(() => 
            {
                ShowDialog(true);
            });
            
            state.showNoDiamonds.Watch(() =>
            {
                ShowDialog(false);
            });
        }

        void Awake()
        {
            tweenPopup.OnHide.AddListener(HideView);
            
            foreach (var button in btnClose)
            {
                // Every close button only starts the tween; HideView runs when the tween ends.
                button.onClick.AddListener(tweenPopup.Hide);
            }
            
            btnBuyChips.onClick.AddListener(() =>
            {
                // Opens the store on the matching tab before the popup tweens away.
                STATE.VIEW.DIALOG.store.showChips.Trigger();
                tweenPopup.Hide();
            });
            
            btnBuyDiamonds.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.store.showDiamonds.Trigger();
                tweenPopup.Hide();
            });           
        }

        void OnEnable()
        {
            // Runs on each enable, so every reopening replays the show tween.
            tweenPopup.Show();
        }

        private void ShowDialog(bool isChips)
        {                            
            // Exactly one variant is active: isChips true shows the chips title, message and
            // button, false shows the diamonds ones.
            txtTitleChips.gameObject.SetActive(isChips);
            txtMessageChips.gameObject.SetActive(isChips);
            btnBuyChips.gameObject.SetActive(isChips);
            
            txtTitleDiamonds.gameObject.SetActive(!isChips);
            txtMessageDiamonds.gameObject.SetActive(!isChips);
            btnBuyDiamonds.gameObject.SetActive(!isChips);

            ShowView();
        }
    }
}
