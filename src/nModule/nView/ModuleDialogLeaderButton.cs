/*
 * Renders one entry of the league list: the localized league name, a range or status label, and
 * the single icon whose name matches the league id. Init wires the button to pass the league id to
 * a handler supplied by the caller. SetData must come after Init, because SetData selects the
 * player's own league by invoking that same button click.
 */
using System;
using nState;
using static nModule.nBackend.Payload;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModuleDialogLeaderButton : MonoBehaviour
    {
        public Button btn;
        public Text txtName;
        public Text txtRange;
        public GameObject[] icons;
        public Color colorPassed;

        public LeaderBoardLeague data { get; private set; }

        public void Init(Action<string> onClick)
        {
            btn.onClick.AddListener(() => onClick(data.id));
        }

        /// <summary>
        /// A league counts as passed when the player's league minimum is at least this league's
        /// minimum. E.g. with the player's league starting at 5000, leagues starting at 0 and 5000
        /// are both reached; the one whose id matches is labeled as the player's own and the other
        /// as passed.
        /// </summary>
        public void SetData(LeaderBoardLeague itemLeague, LeaderBoardLeague yourLeague)
        {
            data = itemLeague;
            txtName.text = Game.STATE.localization.actionGetText(itemLeague.id);

            if (yourLeague != null)
            {
                bool isYourLeague = itemLeague.id == yourLeague.id;
                if (isYourLeague)
                    btn.onClick.Invoke();

                if (yourLeague.minScore >= itemLeague.minScore)
                {
                    if (isYourLeague)
                    {
                        txtRange.text = Game.STATE.localization.actionGetText("TxtYourLeague");
                        txtName.color = Color.white;
                        txtRange.color = Color.white;
                    }
                    else
                    {
                        txtRange.text = Game.STATE.localization.actionGetText("TxtPassed");
                        txtName.color = colorPassed;
                        txtRange.color = colorPassed;
                    }
                }
                else
                {
                    SetDefault(itemLeague);
                }
            }
            else
            {
                SetDefault(itemLeague);
            }
            
            foreach (var icon in icons)
            {
                icon.gameObject.SetActive(icon.name == itemLeague.id);
            }
        }

        /// <summary>
        /// Shows the entry threshold. A maxScore of -1 marks the open-ended league, which is
        /// labeled "over" its minimum instead of "from".
        /// </summary>
        void SetDefault(LeaderBoardLeague itemLeague)
        {
            string txtFrom = Game.STATE.localization.actionGetText("TxtFrom");
            string txtOver = Game.STATE.localization.actionGetText("TxtOver");
            string txtChips = Utilz.SetCommas(itemLeague.minScore);

            txtRange.text = itemLeague.maxScore != -1 ? $"{txtFrom} {txtChips}" : $"{txtOver} {txtChips}";
            txtName.color = Color.white;
            txtRange.color = Color.white;
        }

        private void OnDestroy()
        {
            btn.onClick.RemoveAllListeners();
        }
    }
}
