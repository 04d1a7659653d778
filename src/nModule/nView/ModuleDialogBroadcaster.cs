/*
 * Shows a dealer's profile popup with a photo carousel and paginator, next shift time, live and
 * viewer status, language flag, follow toggle, social links, and a Fans/Winners tab with a top-3
 * list. OnRegister binds the broadcaster state and watches two values: isLoaded, which redraws the
 * profile fields, and subscribed, which rebuilds the follow button. While the dialog is enabled, a
 * coroutine sends SocketRequestDealerProfileAsk every 10 seconds. isWinnersActive decides which of
 * SetDataFans and SetDataWinners does any work. dealerActivePhotoIndex is the carousel position
 * shared by the photo and paginator methods. Images arrive through LoadPhoto, which caches
 * textures by URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using nModule.nBackend;

namespace nModule.nView {
    public class ModuleDialogBroadcaster : ModuleVisible<nState.State.View.Dialog.Broadcaster> {
        #region Header

        public Sprite sprIcoChips;
        public Sprite sprIcoDiamonds;
        public Texture2D texNoAvatar;
        /// <summary>
        /// Flag sprites matched to the dealer language by sprite name; Awake copies them into
        /// dealerLangIcons, and two sprites with the same name would make Dictionary.Add throw.
        /// </summary>
        public Sprite[] icoLangs;
        public GameObject live;
        public GameObject views;
        public GameObject lang;
        public GameObject loading;
        public GameObject top3;
        public Text txtViewerCount;
        public Image imgLangFlag;
        public Text txtLang;

        public GameObject loadingDealer;
        public RawImage imgDealer;
        public Button btnDealerPhoto;
        public Text txtNextShift;
        public Button btnFans, btnWinners;
        public GameObject infoFans;
        public GameObject infoWinners;
        /// <summary>
        /// The three top-3 arrays are indexed together by rank, so index i of names, values and
        /// photos describes one player; fan or winner lists longer than these arrays would index
        /// past their end.
        /// </summary>
        public Text[] txtTop3Names;
        public RawImage[] imgTop3Photos;
        public Text[] txtTop3Values;

        [Space(16)]
        public Sprite sprFollow;
        public Sprite sprFollowing;
        public Button btnFollow;
        public Image imgFollow;
        public Image imgFollowGlow;
        public Text txtFollow;

        [Space(16)]
        public RawImage imgTopGift;
        public RawImage imgLastGift;
        public Image imgTotalDiamonds;
        public Text txtTopGift;
        public Text txtTopGiftCount;
        public Text txtLastGift;
        public Text txtLastGiftCount;
        public Text txtTotalDiamonds;
        public Text txtTotalDiamondsCount;

        [Space(16)]
        public Text txtMostChipsWonCount;
        public Image imgMostChipsWon;
        public Text txtHandsDrawCount;
        public Text txtTotalChipsWonCount;
        public Image imgTotalChipsWon;
        /// <summary>
        /// Value icons that SetValueIcon switches between the chip and diamond sprites; element 0
        /// is read to decide whether a switch is needed, so the array must not be empty.
        /// </summary>
        public Image[] imgChipDiamonds;

        [Space(16)]
        public Text txtTitle;
        public Button btnClose;
        public Button btnBgClose;
        public RectTransform area;
        public Text txtSocialPages;
        public Button btnOpenFacebook;
        public Button btnOpenInstagram;
        public TweenPopup tweenPopup;
        /// <summary>
        /// Prototype dot for the paginator; its parent is the dot container, and it stays hidden
        /// and is cloned once per photo URL.
        /// </summary>
        public Image imgPaginatorPoint;

        #endregion


        #region Variables

        /** Private fields **/
        private bool                      isWinnersActive;
        /// <summary>
        /// Carousel position: -1 means no dealer photo has been requested since the dialog was
        /// enabled; otherwise it is the index of the next photo URL to load, one past the photo on
        /// screen.
        /// </summary>
        private int                       dealerActivePhotoIndex = -1;
        private Transform                 paginator;
        /// <summary>
        /// Localization lookup taken from STATE.localization in OnRegister; it maps a text key such
        /// as "TxtFollow" to display text.
        /// </summary>
        private Func<string, string>      SetLocal;
        /// <summary>
        /// Downloaded textures keyed by URL, created on first use by LoadPhoto and never cleared,
        /// so reopening the dialog reuses earlier downloads.
        /// </summary>
        private Dictionary<string, Texture2D> cachePhotos;
        private Dictionary<string, Sprite>    dealerLangIcons;
        
        /// <summary>
        /// Non-null while a follow toggle is cooling down; ToggleSubscribe ignores clicks until
        /// CR_Subscription clears it.
        /// </summary>
        private Coroutine coSubscribe;
        /// <summary>
        /// Handle of the polling coroutine started in OnEnable, kept so OnDisable can stop it.
        /// </summary>
        private Coroutine coUpdateData;

        #endregion


        #region Implemented methods

        public ModuleDialogBroadcaster() { }


        /// <summary>
        /// Returns the first icon whose sprite name contains the lower-cased language code, so the
        /// result depends on dictionary order when several names match; an empty code matches any
        /// name, though the flag row is hidden in that case.
        /// </summary>
        private Sprite GetIcoByLang(string lang) {
            foreach (var keyValuePair in dealerLangIcons) {
                if (keyValuePair.Key.Contains(lang.ToLower())) {
                    return keyValuePair.Value;
                }
            }
            return null;
        }


        protected override void OnRegister() {
            BindState(STATE.VIEW.DIALOG.broadcaster);
            Ready(false);
            SetLocal = STATE.localization.actionGetText;

            imgDealer.enabled = false;
            
            btnDealerPhoto.onClick.AddListener(() => {
                LoadNextDealerPhoto();
            });
            
            // Runs each time isLoaded changes and redraws the profile from state; s only decides
            // whether the loading overlay is hidden, and this watcher never shows the overlay
            // again.
            state.isLoaded.Watch((s) => {
                if (loading.activeSelf) {
                    loading.SetActive(!s);
                }
                // A non-positive timestamp means no shift is scheduled yet, so placeholder text is
                // shown.
                if (state.dealerNextShiftAt <= 0) {
                    txtNextShift.text = SetLocal("TxtBeingSpecified") + "...";
                } else {
                    var utcTime = Utilz.UnixTimeStampToDateTime(state.dealerNextShiftAt);
                    var delta = utcTime - STATE.app.pTimeNow.val;
                    var time = STATE.app.pTimeNow.val + delta;
                    // Only the first three characters of the month name are kept, e.g. "September"
                    // becomes "Sep"; Math.Min keeps Substring in range for shorter names.
                    var month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(time.Month);
                    // Month name comes from the current culture while the AM/PM marker is always
                    // invariant. The hour is the 12-hour value, e.g. 15:00 shows as "3 PM".
                    txtNextShift.text = month.Substring(0, Math.Min(3, month.Length)) + ", " + time.Day + " at " + time.ToString("%h", CultureInfo.InvariantCulture) + " " + time.ToString("tt", CultureInfo.InvariantCulture);
                }
                txtViewerCount.text = state.viewCount.ToString();
                live.SetActive(state.isLive);
                views.SetActive(state.isLive);
                imgLangFlag.sprite = GetIcoByLang(state.dealerLang);
                // The language row is hidden for blank or whitespace codes, though the flag sprite
                // is still assigned above.
                lang.SetActive(!string.IsNullOrEmpty(state.dealerLang.Trim()));
                txtLang.text = state.dealerLang.ToUpper();
                txtTitle.text = state.dealerName.ToUpper() + "'S " + SetLocal("TxtTitleProfile2");
                bool hasFacebook = !string.IsNullOrEmpty(state.facebookUrl);
                btnOpenFacebook.gameObject.SetActive(hasFacebook);
                bool hasInstagram = !string.IsNullOrEmpty(state.instagramUrl);
                btnOpenInstagram.gameObject.SetActive(hasInstagram);
                txtSocialPages.enabled = hasFacebook || hasInstagram;
                // Only the first refresh after OnEnable starts the carousel; later polling
                // refreshes leave the current photo alone.
                if (dealerActivePhotoIndex == -1) {
                    loadingDealer.SetActive(true);
                    LoadNextDealerPhoto();
                }
                // Both are called, but each returns at once unless its tab is the active one, so
                // only the visible tab is redrawn.
                SetDataFans();
                SetDataWinners();
            });

            // Rebuilds the follow button for the new state, with the glow and "+" prefix only when
            // not following. Listeners are cleared first so repeated changes don't stack handlers,
            // and the new handler toggles to the opposite of the state at click time.
            state.subscribed.Watch((s) => {
                btnFollow.interactable = true;
                imgFollow.sprite       = state.subscribed.val ? sprFollowing : sprFollow;
                imgFollowGlow.enabled  = state.subscribed.val ? false : true;
                btnFollow.onClick.RemoveAllListeners();
                btnFollow.onClick.AddListener(() => { ToggleSubscribe(!state.subscribed.val); });
                var txt       = SetLocal(state.subscribed.val ? "TxtFollowing" : "TxtFollow");
                txtFollow.text = state.subscribed.val ? txt : "+" + txt;
                btnFollow.gameObject.SetActive(true);
            });
        }


        /// <summary>
        /// Rebuilds the dot strip under the dealer photo; the first call finds the container and
        /// hides the prototype.
        /// </summary>
        private void UpdatePaginator() {
            if (paginator == null) {
                paginator = imgPaginatorPoint.transform.parent;
                // Disable prototype
                imgPaginatorPoint.gameObject.SetActive(false);
            }
            // State data for fallback photos
            if (state.dealerPhotoUrls != null && state.dealerPhotoUrls.Length > 0) {
                // Activate parent paginator
                paginator.gameObject.SetActive(true);
                // Destroy all
                for (int i = 1; i < paginator.childCount; i++) {
                    // Child 0 is taken to be the hidden prototype and is kept. Destroy takes
                    // effect at the end of the frame, so childCount does not shrink while this
                    // loop runs.
                    Destroy(paginator.GetChild(i).gameObject);
                }

                for (int i = 0; i < state.dealerPhotoUrls.Length; i++) {
                    var point = Instantiate(imgPaginatorPoint, paginator).GetComponent<Image>();
                    // dealerActivePhotoIndex already points one past the photo being shown, so dot
                    // i is lit when i + 1 equals it. For example, after URL 0 is requested the
                    // index is 1, so the first dot is white and the rest are half-transparent.
                    point.color = i + 1 == dealerActivePhotoIndex ? Color.white : new Color(1f, 1f, 1f, 0.5f);
                    point.gameObject.SetActive(true);
                }
            } else {
                // Deactivate parent paginator
                paginator.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Each call starts loading the photo at the current index, then moves the index forward,
        /// wrapping to 0 past the end; with three URLs, successive calls load 0, 1, 2, 0. With no
        /// URLs it falls back to the main photo.
        /// </summary>
        private void LoadNextDealerPhoto() {
            if (dealerActivePhotoIndex < 0) {
                dealerActivePhotoIndex = 0;
            }
            // State data for fallback photos
            if (state.dealerPhotoUrls != null && state.dealerPhotoUrls.Length > 0) {
                if (dealerActivePhotoIndex >= state.dealerPhotoUrls.Length) {
                    dealerActivePhotoIndex = 0;
                }
                // The download runs on STATE.coroutinator's behaviour, not this one, so disabling
                // the dialog does not stop it; the callback hides the photo when loading fails and
                // always clears the spinner.
                STATE.coroutinator.mono.StartCoroutine(LoadPhoto(state.dealerPhotoUrls[dealerActivePhotoIndex], (t) => {
                    if (t != null) {
                        imgDealer.texture = t;
                        imgDealer.enabled = true;
                    } else {
                        imgDealer.enabled = false;
                    }
                    loadingDealer.SetActive(false);
                }));
                dealerActivePhotoIndex++;
            } else {
                // Load default
                LoadMainPhoto();
            }
            // Called after every advance so the lit dot follows the index.
            UpdatePaginator();

        }
        
        #endregion


        #region Custom methods

        /// <summary>
        /// Cache all needed UI components
        /// Unity Events handling 
        /// </summary>
        private void Awake() {
            // The loading overlay starts visible; the isLoaded watcher hides it once data has
            // loaded.
            loading.SetActive(true);
            dealerLangIcons = new Dictionary<string, Sprite>();
            foreach (var icoLang in icoLangs) {
                dealerLangIcons.Add(icoLang.name, icoLang);
            }
            // Close buttons start the hide animation; HideView runs only when the tween raises
            // OnHide.
            btnClose.onClick.AddListener(tweenPopup.Hide);
            btnBgClose.onClick.AddListener(tweenPopup.Hide);
            tweenPopup.OnHide.AddListener(HideView);
            // The tab buttons set isWinnersActive before filling the tab, since each fill method
            // checks that flag first.
            btnFans.onClick.AddListener(() => {
                isWinnersActive = false;
                SetDataFans();
            });
            btnWinners.onClick.AddListener(() => {
                isWinnersActive = true;
                SetDataWinners();
            });
            // The URL is checked again at click time, and the popup closes whether or not a page
            // was opened.
            btnOpenFacebook.onClick.AddListener(() => {
                if (!string.IsNullOrEmpty(state.facebookUrl)) {
                    Application.OpenURL(state.facebookUrl);
                } else {
                    Debug.LogWarning("Dealer Facebook URL is empty");
                }
                tweenPopup.Hide();
            });
            btnOpenInstagram.onClick.AddListener(() => {
                if (!string.IsNullOrEmpty(state.instagramUrl)) {
                    Application.OpenURL(state.instagramUrl);
                } else {
                    Debug.LogWarning("Dealer Instagram URL is empty");
                }
                tweenPopup.Hide();
            });
        }


        #endregion

        #region Dealer data

        /// <summary>
        /// Starts a follow or unfollow unless the previous one is still in its cooldown.
        /// </summary>
        private void ToggleSubscribe(bool isOn) {
            if (coSubscribe != null) {
                return;
            }
            coSubscribe = StartCoroutine(CR_Subscription(isOn));
        }


        private IEnumerator CR_Subscription(bool subscribe) {
            // The local flag is inverted at once, without waiting for a reply, while the request
            // and the recorded event use the requested value. coSubscribe is cleared after 1.5 s,
            // which ends the cooldown.
            state.subscribed.val = !state.subscribed.val;
            btnFollow.interactable = false;
            new SocketRequestDealerSubscriptionAsk(state.dealerId, subscribe).Send();
            if (subscribe) {
                STATE.deltaDna.User.SubscribedToDealer(state.dealerId);
            } else {
                STATE.deltaDna.User.UnsubscribedFromDealer(state.dealerId);
            }
            yield return new WaitForSeconds(1.5f);
            coSubscribe = null;
        }


        /// <summary>
        /// Each opening restarts the carousel from the first photo and shows the spinner and
        /// placeholder shift text until data arrives. It opens on the Fans tab by invoking that
        /// button's handler.
        /// </summary>
        private void OnEnable() {
            dealerActivePhotoIndex = -1;
            imgDealer.enabled = false;
            loadingDealer.SetActive(true);
            txtNextShift.text = SetLocal("TxtBeingSpecified") + "...";
            tweenPopup.Show();
            btnFans.onClick.Invoke();
            // The first profile request goes out only after the first 10 s wait.
            coUpdateData = StartCoroutine(CR_UpdateDataRequest());
        }


        /// <summary>
        /// Clears the top-3 list, stops polling, and hides the paginator and the follow button,
        /// which the subscribed watcher shows again. isWinnersActive is reset so a reopened dialog
        /// starts on Fans.
        /// </summary>
        private void OnDisable() {
            ResetTop3Data();
            if (coUpdateData != null) {
                StopCoroutine(coUpdateData);
                coUpdateData = null;
            }
            if (paginator != null) {
                paginator.gameObject.SetActive(false);
            }
            isWinnersActive = false;
            btnFollow.gameObject.SetActive(false);
        }


        /// <summary>
        /// Puts the top-3 rows back to placeholders: blank names, "-" values and the no-avatar
        /// texture. Rows a shorter list does not reach keep these values.
        /// </summary>
        private void ResetTop3Data() {
            foreach (var txtTop3Name in txtTop3Names) {
                txtTop3Name.text = string.Empty;
            }
            foreach (var txtTop3Value in txtTop3Values) {
                txtTop3Value.text = "-";
            }
            foreach (var imgTop3Photo in imgTop3Photos) {
                imgTop3Photo.texture = texNoAvatar;
            }
        }

        /// <summary>
        /// Loops until stopped; OnDisable stops it through coUpdateData.
        /// </summary>
        private IEnumerator CR_UpdateDataRequest(float updateRate = 10f) {
            while (true) {
                yield return new WaitForSeconds(updateRate);
                new SocketRequestDealerProfileAsk(state.dealerId).Send();
            }
        }


        /// <summary>
        /// Fills the Fans tab from state; a zero count shows "-" and hides its icon.
        /// </summary>
        private void SetDataFans() {
            if (isWinnersActive) {
                return;
            }
            SetValueIcon(sprIcoDiamonds);

            infoFans.SetActive(true);
            infoWinners.SetActive(false);
            
            // TopGift
            if (state.topGiftCount == 0) {
                txtTopGiftCount.text = "-";
                imgTopGift.enabled = false;
            } else {
                txtTopGiftCount.text = " x " + state.topGiftCount;
                // The gift image stays hidden until its texture arrives, so a failed load leaves
                // it hidden instead of showing an earlier gift.
                imgTopGift.enabled = false;
                STATE.coroutinator.mono.StartCoroutine(LoadPhoto(state.topGiftUrl, (t) => {
                    if(t!=null) {
                        imgTopGift.texture = t;
                        imgTopGift.enabled = true;
                    }
                }));
            }
            // Last Gift
            if (state.lastGiftCount == 0) {
                txtLastGiftCount.text = "-";
                imgLastGift.enabled = false;
            } else {
                txtLastGiftCount.text = " x " + state.lastGiftCount;
                imgLastGift.enabled = false;
                STATE.coroutinator.mono.StartCoroutine(LoadPhoto(state.lastGiftUrl, (t) => {
                    if(t!=null) {
                        imgLastGift.texture = t;
                        imgLastGift.enabled = true;
                    }
                }));
            }
            // Non-zero totals are formatted by Utilz.ShowStats; zero shows "-" with the diamond
            // icon hidden.
            txtTotalDiamondsCount.text = state.diamondsReceived == 0 ? "-" : Utilz.ShowStats(state.diamondsReceived, false);
            imgTotalDiamonds.enabled = state.diamondsReceived != 0;

            // Fans top 3

            ResetTop3Data();
            if (state.topFans != null && state.topFans.Length > 0) {
                for (int i = 0; i < state.topFans.Length; i++) {
                    if (state.topFans[i] != null) {
                        txtTop3Names[i].text  = state.topFans[i] != null ? state.topFans[i].player.nickname : string.Empty;
                        txtTop3Values[i].text = state.topFans[i] != null ? Utilz.ShowStats(state.topFans[i].diamonds, false) : "-";
                        // In a for loop, every closure shares the same loop variable, so each
                        // callback gets its own copy to write the right row.
                        int index = i;
                        // A failed avatar load puts the placeholder back for that row.
                        STATE.coroutinator.mono.StartCoroutine(LoadPhoto(state.topFans[index].player.avatarUrl, (t) => {
                            if (t != null) {
                                imgTop3Photos[index].texture = t;
                            } else {
                                imgTop3Photos[index].texture = texNoAvatar;
                            }
                        }));
                    }
                }
            }
        }


        /// <summary>
        /// Winners counterpart of SetDataFans, showing hands drawn and chips won with the chip
        /// icon.
        /// </summary>
        private void SetDataWinners() {
            if (!isWinnersActive) {
                return;
            }
            SetValueIcon(sprIcoChips);

            infoFans.SetActive(false);
            infoWinners.SetActive(true);
            txtHandsDrawCount.text = state.handDraw == 0 ? "-" : Utilz.ShowStats(state.handDraw, false);
            txtTotalChipsWonCount.text = state.totalChipsWon == 0 ? "-" : Utilz.ShowStats(state.totalChipsWon, false);
            imgTotalChipsWon.enabled = state.totalChipsWon != 0;
            
            // Winners top 3
            ResetTop3Data();
            if (state.topWinners != null && state.topWinners.Length > 0) {
                for (int i = 0; i < state.topWinners.Length; i++) {
                    if (state.topWinners[i] != null) {
                        txtTop3Names[i].text  = state.topWinners[i] != null ? state.topWinners[i].player.nickname : string.Empty;
                        txtTop3Values[i].text = state.topWinners[i] != null ? Utilz.ShowStats(state.topWinners[i].win, false) : "-";
                        int index = i;
                        STATE.coroutinator.mono.StartCoroutine(LoadPhoto(state.topWinners[index].player.avatarUrl, (t) => {
                            if (t != null) {
                                imgTop3Photos[index].texture = t;
                            } else {
                                imgTop3Photos[index].texture = texNoAvatar;
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Skips the loop when the first image already shows ico.
        /// </summary>
        private void SetValueIcon(Sprite ico) {
            if (imgChipDiamonds[0].sprite != ico) {
                foreach (var image in imgChipDiamonds) {
                    image.sprite = ico;
                }
            }
        }
        
        #endregion


        #region Helper methods

        /// <summary>
        /// Used when there are no photo URLs. Setting the index to 0 keeps the isLoaded watcher
        /// from reloading the photo on every refresh. With an empty main URL no load starts and the
        /// spinner is left as it is.
        /// </summary>
        private void LoadMainPhoto() {
            dealerActivePhotoIndex = 0;
            if (!string.IsNullOrEmpty(state.dealerMainPhotoUrl)) {
                STATE.coroutinator.mono.StartCoroutine(LoadPhoto(state.dealerMainPhotoUrl, (t) => {
                    if (t != null) {
                        imgDealer.texture = t;
                        imgDealer.enabled = true;
                    } else {
                        imgDealer.enabled = false;
                    }
                    loadingDealer.SetActive(false);
                }));
            }
        }
        /// <summary>
        /// Passes callback null for an invalid URL or a failed download. A URL fetched before gets
        /// its cached texture right away, with no wait. Any other URL is downloaded, then cached.
        /// </summary>
        private IEnumerator LoadPhoto(string url, Action<Texture2D> callback) {
            if (!Utilz.IsValidUrl(url)) {
                callback.Invoke(null);
                yield break;
            }
            if (cachePhotos == null) {
                cachePhotos = new Dictionary<string, Texture2D>();
            }
            if (cachePhotos.ContainsKey(url)) {
                callback.Invoke(cachePhotos[url]);
            } else {
                if (Utilz.IsValidUrl(url)) {
                    WWW www = new WWW(url);
                    yield return www;
                    if (string.IsNullOrEmpty(www.error)) {
                        // Another load of the same URL may have finished during the yield, so the
                        // key is checked again before adding.
                        if (!cachePhotos.ContainsKey(url)) {
                            cachePhotos.Add(url, www.texture);
                        }
                        callback?.Invoke(www.texture);
                    } else {
                        Debug.LogWarning("Can't load photo (" + url + ") - " + www.error);
                        callback.Invoke(null);
                    }
                }
            }
        }
        
        #endregion
    }
}
