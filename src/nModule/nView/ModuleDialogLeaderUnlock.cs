/*
 * Unlock popup that shows whenever the backend reports an unlocked league; the league name itself
 * is not used. Both close buttons and the check button only start the hide tween, and the view
 * hides once that tween reports OnHide. The check button also opens the leaderboard dialog.
 */
using nState;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    using static nState.State.View.Dialog;
    public class ModuleDialogLeaderUnlock : ModuleVisible<LeaderUnlock>
    {
        public Button btnCheck;
        public Button btnClose;
        public Button btnBgClose;

        public TweenPopup tweenPopup;
        
        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.leaderUnlock);
         
            Ready(false);
            
            STATE.backend.leaderboard.unlocked.Watch(leagueName => ShowView());
            
            btnClose.onClick.AddListener(() => tweenPopup.Hide());
            btnBgClose.onClick.AddListener(() => tweenPopup.Hide());

            tweenPopup.OnHide.AddListener(() => HideView());
            
            btnCheck.onClick.AddListener(() =>
            {
                tweenPopup.Hide();
                STATE.VIEW.DIALOG.leader.visible.val = true;
            });
        }

        void Awake()
        {
            // Plays the show tween once, on Awake, not on every enable.
            tweenPopup.Show();
        }

        void OnEnable()
        {
            STATE.sound.play.SetByForce("leagues_open_popup");
        }
    }
}
