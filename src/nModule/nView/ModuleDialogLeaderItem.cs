/*
 * Displays one leaderboard row: rank, truncated nickname, bet, gift and trophy stats, and an
 * avatar that falls back to the prefab's original texture. When the viewer's own entry is passed
 * in, the matching row switches to the player background. Clicking a row opens the profile dialog
 * for that row's player.
 */
using UnityEngine;
using UnityEngine.UI;
using static nModule.nBackend.Payload;

namespace nModule.nView
{
    public class ModuleDialogLeaderItem : MonoBehaviour
    {
        [SerializeField] private GameObject bg;
        [SerializeField] private GameObject bgPlayer;
        [SerializeField] private RawImage rawAvatar;
        [SerializeField] private Button btnClick;

        [SerializeField] private Text txtPlayerRank;
        [SerializeField] private Text txtPlayerName;

        [SerializeField] private Text txtPlayerBets;

        [SerializeField] private Text txtPlayerGifts;
        [SerializeField] private Text txtPlayerTrophies;

        private Texture defaultAvatar;

        public LeaderBoardEntry data { get; private set; }

        public void Init()
        {
            // Caches the prefab's avatar as the fallback for SetAvatar, so Init must run before
            // any avatar is set; an image that is not a Texture2D caches null.
            defaultAvatar = rawAvatar.texture as Texture2D;
        }

        public void SetData(LeaderBoardEntry itemData, LeaderBoardEntry yourData = null)
        {
            data = itemData;

            // Ranks are zero-based: rank 0 shows as "1.".
            txtPlayerRank.text = (itemData.rank + 1) + ".";
            txtPlayerName.text = Utilz.Truncate(itemData.nickname, 20);

            txtPlayerBets.text = Utilz.ShowStats(itemData.totalBetChips);

            txtPlayerGifts.text = Utilz.ShowStats(itemData.totalGiftDiamonds);
            txtPlayerTrophies.text = Utilz.ShowStats(itemData.score, true);

            if (yourData != null)
            {
                var isPlayer = itemData.playerId == yourData.playerId;
                bg.SetActive(!isPlayer);
                bgPlayer.SetActive(isPlayer);
            }

            btnClick.onClick.AddListener(() =>
            {
                // Reads data at click time, so the profile that opens belongs to the latest
                // SetData.
                Game.STATE.VIEW.DIALOG.profile.profileID = data.playerId;
                Game.STATE.VIEW.DIALOG.profile.visible.val = true;
            });
        }

        public void SetAvatar(Texture tex = null)
        {
            rawAvatar.texture = tex == null ? defaultAvatar : tex;
        }
    }
}
