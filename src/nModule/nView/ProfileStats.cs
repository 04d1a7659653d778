/*
 * Fills the stats pages of the profile dialog from a BaccaratStats payload and highlights the
 * current page in a row of indicators as the snap changes page. SetData turns the panel on and
 * writes the formatted totals. When the payload has a top gift with a valid image URL, a coroutine
 * loads the image and shows viewGift only once it is ready. ClearData hides the panel and both
 * gift views.
 */
using static nModule.nBackend.Payload;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ProfileStats : MonoBehaviour
    {
        public ScrollSnap snap;
        public Image[] currentPageIndicators;

        [Header("General")]
        public Text txtChipsBet;
        public Text txtDiamondsSent;
        public Text txtAverageBet;
        public Text txtTopGift;
        public GameObject viewGift;
        public GameObject viewGiftEmpty;
        public RawImage viewGiftRaw;

        [Header("Baccarat")]
        public Text txtHandsPlayed;
        public Text txtHandsWon;
        public Text txtBiggestWin;
        public Text txtTotalWon;

        private string topGiftUrl;


        private void Awake()
        {
            // Subscribed once; OnSnap then runs on every page change of this panel's snap.
            snap.OnSnap += OnSnap;
            snap.SnapTo(0, false);
        }

        public void SetData(BaccaratStats data)
        {
            gameObject.SetActive(true);

            txtChipsBet.text = Utilz.SetCommas(data.betTotalChips);
            txtDiamondsSent.text = Utilz.SetCommas(data.giftDiamonds);
            // Guarded against zero bets: for example, 9,000 chips over 3 bets shows 3,000, and no
            // bets shows "0".
            txtAverageBet.text = data.betTotalCount > 0 ? Utilz.SetCommas(data.betTotalChips / data.betTotalCount) : "0";

            // The gift view stays hidden until LoadPhoto makes it visible.
            viewGift.SetActive(false);
            if (data.maxGift != null && Utilz.IsValidUrl(data.maxGift.view.profileImg))
            {
                viewGiftEmpty.SetActive(false);
                txtTopGift.text = Utilz.SetCommas(data.maxGift.count);
                // Runs on a shared host MonoBehaviour, not on this panel, so the load continues if
                // a tab switch deactivates the panel.
                Game.STATE.coroutinator.mono.StartCoroutine(LoadPhoto(data.maxGift.view.profileImg));
            }
            else
            {
                viewGiftEmpty.SetActive(true);
            }

            txtHandsPlayed.text = Utilz.SetCommas(data.betTotalCount);
            txtHandsWon.text = Utilz.SetCommas(data.winTotalCount);
            txtBiggestWin.text = Utilz.SetCommas(data.maxWin);
            txtTotalWon.text = Utilz.SetCommas(data.winTotalChips);
        }

        private IEnumerator LoadPhoto(string url)
        {
            // A repeat URL reuses the texture already in viewGiftRaw. topGiftUrl is set before the
            // download, so a URL is recorded even if its load fails.
            if (topGiftUrl == url)
            {
                viewGift.SetActive(true);
                viewGiftEmpty.SetActive(false);
                yield break;
            }

            topGiftUrl = url;

            var www = new WWW(url);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                viewGiftRaw.texture = www.texture;
                viewGiftRaw.SetNativeSize();
                viewGift.SetActive(true);
                viewGiftEmpty.SetActive(false);
            }
            else
                Debug.LogWarning("Can't load TopGift Photo (" + url + ") - " + www.error);
        }

        public void ClearData()
        {
            gameObject.SetActive(false);
            viewGift.SetActive(false);
            viewGiftEmpty.SetActive(false);
        }

        private void OnSnap(int pageIndex)
        {
            // An out-of-range page index leaves the indicators unchanged.
            if (pageIndex < 0 || pageIndex >= currentPageIndicators.Length)
                return;

            // The current page's indicator is opaque white; all others are white at alpha 80 of
            // 255.
            for (int i = 0; i < currentPageIndicators.Length; i++)
                if (i == pageIndex)
                    currentPageIndicators[i].color = Color.white;
                else
                    currentPageIndicators[i].color = new Color32(255, 255, 255, 80);
        }
    }
}
