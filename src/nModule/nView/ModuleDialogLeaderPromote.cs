/*
 * Promotion popup. When the backend reports a promoted league id, it fills in the localized
 * uppercase league name and the league's icon, then shows the dialog. The check button closes it
 * and opens the leaderboard dialog, and every enable plays the league popup sound.
 */
using nState;
using static nState.State.View.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModuleDialogLeaderPromote : ModuleDialog<LeaderPromote>
    {
        public Button btnCheck;
        public Text txtLeagueName;

        public GameObject[] icons;

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.leaderPromote);

            STATE.backend.leaderboard.promoted.Watch(leagueId =>
            {
                // The localized league name is uppercased and followed by the localized word for
                // league.
                txtLeagueName.text = $"{STATE.localization.actionGetText(leagueId).ToUpper()} {STATE.localization.actionGetText("TxtLeague")}";
                
                foreach (var icon in icons)
                {
                    // Only icons whose GameObject name equals the league id stay active.
                    icon.SetActive(leagueId == icon.name);
                }

                ShowView();
            });

            Ready(false);
        }

        // ========================================================================================================

        void Awake()
        {
            btnCheck.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.leaderPromote.visible.val = false;
                STATE.VIEW.DIALOG.leader.visible.val = true;
            });
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            STATE.sound.play.SetByForce("leagues_open_popup");
        }
    }
}
