/*
 * One cell of the results road. It marks the winner of a single round as player, banker or tie.
 * SetPlateItem first clears all five markers. Pair markers are only ever cleared, and any other
 * BetStateType value leaves the cell blank.
 */
using nModule.nStats;
using UnityEngine;

namespace nModule.nView
{
    public class BeatPlateItem : MonoBehaviour
    {
        public GameObject player;
        public GameObject tie;
        public GameObject banker;
        public GameObject pairPlayer;
        public GameObject pairBanker;

        private void Awake()
        {
            ClearData();
        }

        public void SetPlateItem(BetStateType roundWinner)
        {
            ClearData();

            switch (roundWinner)
            {
                case BetStateType.WIN_PLAYER:
                    player.SetActive(true);
                    break;
                case BetStateType.WIN_BANKER:
                    banker.SetActive(true);
                    break;
                case BetStateType.TIE:
                    tie.SetActive(true);
                    break;
            }
        }

        public void ClearData()
        {
            player.SetActive(false);
            banker.SetActive(false);
            tie.SetActive(false);
            pairBanker.SetActive(false);
            pairPlayer.SetActive(false);
        }
    }
}
