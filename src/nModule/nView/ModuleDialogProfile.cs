/*
 * Runs the profile dialog, either for the local player or for another player picked by
 * state.profileID. OnRegister binds the dialog state and gives it SetProfile and ProfileError as
 * callbacks. OnEnable resets the widgets, sets isMyProfile by comparing profileID with the
 * connection's profileId, sets up the buttons for that case and sends a profile request. The
 * ProfileStats and ProfileFriends panels act as two tabs switched by ToggleStats, and OnDisable
 * clears both. Avatars load through the LoadPhoto coroutine, and the copy-ID popup hides on a
 * timed Invoke that OnDisable cancels.
 */
using DG.Tweening;
using nModule.nBackend;
using nModule.nView.nPopups;
using static nState.State.View.Dialog;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModuleDialogProfile : ModuleDialog<Profile>
    {
        public ScrollSnap snap;

        [Header("Profile")]
        public Text txtTitle;
        public Button btnStats;
        public Button btnFriends;
        public ProfileStats stats;
        public ProfileFriends friends;
        public Text txtPlayerName;
        public Text txtPlayerID;
        public RawImage rawAvatar;
        public Image imgRename;
        public Text txtError;
        public Button btnLogin;
        public Button btnFBLogin;
        public Button btnRename;
        public Button btnCopyID;
        public TweenPopup tweenPopupCopyID;
        public Button btnInviteFriends;
        public float copyIdTime = 2f;

        /// <summary>
        /// Set in OnEnable. It picks the own-profile layout there and in SetProfile, and tells
        /// OnDisable whether the nameChanged watch has to be removed.
        /// </summary>
        private bool isMyProfile;
        /// <summary>
        /// Filled only by SetProfile and read by CopyID, so before a reply arrives it keeps its
        /// previous value (0 at first).
        /// </summary>
        private int playerNumId;
        private TouchScreenKeyboard keyboard;
        /// <summary>
        /// URL of the texture now shown in rawAvatar, compared by LoadPhoto on each call.
        /// </summary>
        private string avatarUrl;


        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.profile);

            Ready(false);

            // Stored as actions on the bound state so code holding the state can call them. They
            // are assigned once here, not on every OnEnable.
            state.actionSetProfile = SetProfile;
            state.actionProfileError = ProfileError;

            // Login and logout clicks are forwarded to the shared loginLogout dialog state rather
            // than handled in this view.
            state.clickLogin.Watch(() => STATE.VIEW.DIALOG.loginLogout.showLogin.Trigger());
            state.clickLogout.Watch(() => STATE.VIEW.DIALOG.loginLogout.showLogout.Trigger());
        }

        private void Awake()
        {
            // Each time the popup shows, the outer snap jumps back to page 0 without animation.
            tweenPopup.OnShow.AddListener(() => snap.SnapTo(0, false));

            // Both tab buttons go through ToggleStats: true selects stats and false selects
            // friends.
            btnStats.onClick.AddListener(() => ToggleStats(true));
            btnFriends.onClick.AddListener(() => ToggleStats(false));

            btnLogin.onClick.AddListener(() => state.clickLogin.Trigger());
            btnFBLogin.onClick.AddListener(() => STATE.VIEW.DIALOG.loginLogout.clickLoginFB.Trigger());
            btnRename.onClick.AddListener(OnRename);
            btnCopyID.onClick.AddListener(() => CopyID(copyIdTime));
            // Only a Facebook-type person gets the friends dialog, and this dialog hides itself
            // first. Any other person is sent to the login flow instead.
            btnInviteFriends.onClick.AddListener(() =>
            {
                if (STATE.CONT.profile.person.PersonType == nCont.PlayerPerson.Type.Facebook)
                {
                    state.visible.val = false;
                    STATE.VIEW.DIALOG.friends.visible.val = true;
                }
                else
                {
                    state.clickLogin.Trigger();
                }
            });

            // PreInit must run before the ClearData calls below, because it creates the lists they
            // clear. It also passes this dialog as the MonoBehaviour that runs the friends' photo
            // coroutines.
            friends.PreInit(this);

            stats.ClearData();
            friends.ClearData();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // While the show tween runs, the stats scroll content is pinned to the origin on every
            // update, so the stats pages open at their start.
            tweenPopup.Show().OnUpdate(() => stats.snap.scroll.content.anchoredPosition = Vector2.zero);
            stats.snap.SnapTo(0, false);
            // Every panel that depends on the server reply stays hidden until SetProfile or
            // ProfileError fills it.
            friends.gameObject.SetActive(false);
            stats.gameObject.SetActive(false);
            rawAvatar.gameObject.SetActive(false);
            txtError.gameObject.SetActive(false);
            txtPlayerID.gameObject.SetActive(false);

            // Chooses the layout. When profileID equals the connection's own profileId, the local
            // player is shown with rename and login options; otherwise another player is shown
            // read-only.
            isMyProfile = state.profileID == STATE.connection.profileId;

            if (isMyProfile)
            {
                txtTitle.text = STATE.localization.actionGetText("TxtTitleProfile");

                btnRename.gameObject.SetActive(true);
                imgRename.enabled = true;

                // OnDisable removes this watch only when isMyProfile is true, which matches this
                // branch.
                STATE.CONT.profile.nameChanged.Watch(UpdateNickname);
                UpdateNickname();

                // Stats starts as the selected tab: its button is non-interactable while the
                // friends button stays clickable.
                btnStats.interactable = false;
                btnFriends.interactable = true;
                btnStats.gameObject.SetActive(true);
                btnFriends.gameObject.SetActive(true);

                // On iOS an unconnected player gets exactly one login button: the general login
                // when the wechat module reports it is installed, otherwise the Facebook one.
                // Other platforms show only the general login.
                if (Utilz.GetPlatform() == GamePlatform.IOS)
                {
                    btnLogin.gameObject.SetActive(!STATE.CONT.profile.person.IsConnected && STATE.wechat.module.isInstalled);
                    btnFBLogin.gameObject.SetActive(!STATE.CONT.profile.person.IsConnected && !STATE.wechat.module.isInstalled);
                }
                else
                {
                    btnLogin.gameObject.SetActive(!STATE.CONT.profile.person.IsConnected);
                    btnFBLogin.gameObject.SetActive(false);
                }

                if (STATE.CONT.profile.person.IsFacebook)
                {
                    // Without the SDK's login the avatar comes back as no person.
                    STATE.facebook.module.GetAvatar(272, 272, (person) => { if (person != null) StartCoroutine(LoadPhoto(person.PhotoUrl)); });
                    // The result replaces whatever rows ProfileFriends already holds.
                    STATE.facebook.module.GetFriends(result => friends.SetData(result));
                }
                else
                {
                    if (!string.IsNullOrEmpty(STATE.CONT.profile.person.PhotoUrl))
                        StartCoroutine(LoadPhoto(STATE.CONT.profile.person.PhotoUrl));

                    // Without Facebook there is no friends tab, so stats are selected and the
                    // friends button is removed.
                    ToggleStats(true);
                    btnFriends.gameObject.SetActive(false);
                }
            }
            else
            {
                txtTitle.text = STATE.localization.actionGetText("TxtTitleProfile2");

                btnRename.gameObject.SetActive(false);
                imgRename.enabled = false;

                // The name stays blank until SetProfile fills it from the reply's nickname.
                txtPlayerName.text = string.Empty;

                btnStats.interactable = false;
                btnStats.gameObject.SetActive(true);
                btnFriends.gameObject.SetActive(false);

                btnLogin.gameObject.SetActive(false);
                btnFBLogin.gameObject.SetActive(false);
            }

            // Null is sent for the own profile; otherwise the viewed player's ID is sent.
            new SocketRequestPlayerProfileAsk(!isMyProfile
                ? state.profileID : null).Send();
        }

        private void OnDisable()
        {
            // Mirrors the Watch made in OnEnable's own-profile branch.
            if (isMyProfile)
                STATE.CONT.profile.nameChanged.StopWatch(UpdateNickname);

            // The pending HideCopyID from CopyID is cancelled and the popup hidden at once, so
            // nothing stays visible or fires after the dialog reopens.
            CancelInvoke("HideCopyID");
            tweenPopupCopyID.HideImmediately();

            stats.ClearData();
            friends.ClearData();
        }

        #region  Callbacks
        /// <summary>
        /// Reply handler. It shows the numeric ID, keeps it for CopyID and fills the stats. For the
        /// own profile, OnEnable already set the name and avatar, so only the stats tab is
        /// selected. For another player, the nickname and avatar come from the payload.
        /// </summary>
        private void SetProfile(nBackend.Payload.BaccaratStats baccaratStats, nBackend.Payload.Profile profile)
        {
            txtPlayerID.gameObject.SetActive(true);
            txtPlayerID.text = "ID: " + profile.NumberId;
            playerNumId = profile.NumberId;

            if (isMyProfile)
            {
                ToggleStats(true);
            }
            else
            {
                stats.gameObject.SetActive(true);
                txtPlayerName.text = Utilz.Truncate(profile.nickname, 14, true);
                StartCoroutine(LoadPhoto(profile.avatarUrl));
            }

            // ProfileStats.SetData activates the stats panel itself as well.
            stats.SetData(baccaratStats);
        }

        private void ProfileError(string error)
        {
            // OnEnable hides the error text again on the next open.
            txtError.text = "PROFILE ERROR\n" + error;
            txtError.gameObject.SetActive(true);
        }

        #endregion
        private void RefreshFriendList()
        {
            friends.SetData(Game.Stats.Facebook.GuiPanel.Friends);
        }

        private void ToggleStats(bool isOn)
        {
            // The selected tab's button is disabled and the other stays clickable; exactly one of
            // the two panels is active.
            btnStats.interactable = !isOn;
            btnFriends.interactable = isOn;

            stats.gameObject.SetActive(isOn);
            friends.gameObject.SetActive(!isOn);
        }

        private void OnRename()
        {
            // Renaming is handled by the separate rename dialog, which this only makes visible.
            STATE.VIEW.DIALOG.rename.visible.val = true;
        }

        private IEnumerator GetInput()
        {
            while (true)
            {
                if (keyboard.done)
                {
                    // Only send new Name if it's different than previous
                    if (keyboard.text != STATE.CONT.profile.person.Name)
                        new SocketRequestPlayerUpdateProfileAsk(keyboard.text).Send();
                    keyboard = null;
                    yield break;
                }
                else if (keyboard.wasCanceled)
                {
                    keyboard = null;
                    yield break;
                }
                yield return null;
            }
        }

        private void UpdateNickname()
        {
            // Uses the same truncation as SetProfile. It is called on open and whenever
            // nameChanged fires.
            txtPlayerName.text = Utilz.Truncate(STATE.CONT.profile.person.Name, 14, true);
        }

        private void CopyID(float duration)
        {
            // Clicks are ignored while the confirmation popup is up, so repeated taps neither copy
            // again nor stack extra Invokes.
            if (tweenPopupCopyID.IsVisible)
                return;

            UniPasteBoard.SetClipBoardString(playerNumId.ToString());
            tweenPopupCopyID.Show();
            // The hide is scheduled after the display time plus the tween duration: for example,
            // copyIdTime 2 and a 0.3 s tween give 2.3 s. Invoke and CancelInvoke find HideCopyID
            // by its name string, so renaming that method breaks both calls.
            Invoke("HideCopyID", duration + tweenPopupCopyID.duration);
        }

        private void HideCopyID()
        {
            tweenPopupCopyID.Hide();
        }

        /// <summary>
        /// The same URL as before just reshows the cached texture. An invalid URL leaves the avatar
        /// hidden. avatarUrl is stored only once its texture is shown, so an unfinished or failed
        /// load is retried.
        /// </summary>
        private IEnumerator LoadPhoto(string url)
        {
            if (avatarUrl == url)
            {
                rawAvatar.gameObject.SetActive(true);
                yield break;
            }

            if (Utilz.IsValidUrl(url))
            {
                // A failed download only logs a warning and leaves the avatar hidden.
                var www = new WWW(url);

                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    avatarUrl = url;
                    rawAvatar.texture = www.texture;
                    rawAvatar.gameObject.SetActive(true);
                }
                else
                    Debug.LogWarning("Can't load Avatar Photo (" + url + ") - " + www.error);
            }
        }
    }
}
