/*
 * Runs the leaderboard dialog. Opening it asks for the player's position unless that is known or
 * pending, hides all rows, starts the avatar loader and re-raises the position flag. A watch set
 * in Awake reacts to that flag while the dialog is visible: it hooks LeagueFilled to every league,
 * shows the player's league or "steel", and fills the league buttons. ShowLeague draws a league
 * from its cached items or requests them, and LeagueFilled redraws the selected league once they
 * arrive. Avatars come from a URL-keyed cache or are pushed on qLoad for LoadPhotos, and closing
 * clears league data and destroys cached textures.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using nState;
using static nState.State.Backend;
using static nState.State.View.Dialog;
using nModule.nBackend;
using static nModule.nBackend.Payload;

namespace nModule.nView
{
    public class ModuleDialogLeader : ModuleVisible<Leader>
    {
        public Button btnClose, btnBgClose;
        public TweenPopup tweenPopup;
        /// <summary>
        /// Fallback avatars; the Top one goes to rows that are among the first two children of
        /// their parent.
        /// </summary>
        public Texture2D texNoAvatarTop, texNoAvatar;

        [Header("Leagues")]
        public Transform containerButtons;
        public Transform selection;
        public ModuleDialogLeaderButton[] btns;
        
        private ModuleDialogLeaderButton lastSelectedBtn;
        private Coroutine coSelectLeagueBtn;

        [Header("List")]
        public ScrollRect scrollRect;
        public Transform containerList;
        public ModuleDialogLeaderItem[] items;
        public GameObject itemDiamondSecond;
        public ModuleDialogLeaderItem itemDiamond1, itemDiamond2, itemDiamond3;
        public GameObject listEmpty, listEmptyGold, listEmptyPlatinum, listEmptyDiamond;

        [Header("Player")]
        public ModuleDialogLeaderItem player;
        public Text txtPassed;
        public GameObject needMore;
        public Text txtNeedMore;
        public Text txtNeedMoreLimits;

        public float leagueSelectTime = 0.25f;

        /// <summary>
        /// The first highlight move after opening jumps into place instead of tweening; OnDisable
        /// sets this back.
        /// </summary>
        private bool fastLeagueSelect = true;
        /// <summary>
        /// selected is the league last asked for, while selectedVisible is set only once that
        /// league's items are drawn. ShowLeague's early return checks selectedVisible, so a league
        /// still loading can be asked for again.
        /// </summary>
        private string selected;
        private string selectedVisible;
        /// <summary>
        /// Cached textures by avatar URL; they are destroyed when the dialog closes.
        /// </summary>
        private Dictionary<string, Texture2D> photos;
        /// <summary>
        /// A stack, so the most recently bound rows load first.
        /// </summary>
        private Stack<ModuleDialogLeaderItem> qLoad;
        private DateTime visibleTimestamp;
        /// <summary>
        /// True while code, not the player, changes the league, so ClickLeague plays no sound.
        /// </summary>
        private bool disableSound;
        

        private Coroutine coLoad;

        #region On/Init/Evt

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.leader);
            Ready(false);
        }

        void Awake()
        {
            tweenPopup.OnHide.AddListener(HideView);
            btnClose.onClick.AddListener(tweenPopup.Hide);
            btnBgClose.onClick.AddListener(tweenPopup.Hide);

            photos = new Dictionary<string, Texture2D>();
            qLoad = new Stack<ModuleDialogLeaderItem>();

            foreach (var btn in btns)
            {
                btn.Init(ClickLeague);
                // Each button also moves the selection highlight when clicked.
                btn.btn.onClick.AddListener(delegate () { SelectLeagueBtn(btn); });
            }

            foreach (var item in items)
            {
                item.Init();
            }

            itemDiamond1.Init();
            itemDiamond2.Init();
            itemDiamond3.Init();
            player.Init();

            var api = STATE.backend;
            var leaderboard = api.leaderboard;
            leaderboard.you.filled.SetByForce(false);

            leaderboard.you.filled
            .Watch((bool filled) =>
            {
                // Ignored unless the dialog is both visible and active.
                if (filled && state.visible.val && gameObject.activeSelf)
                {
                    disableSound = true;
                    var yourLeague = Game.STATE.backend.api.leaderboard.GetLeagueInfo(leaderboard.you.leagueID);

                    // btns[i] is filled from leagues[i], so there must be at least as many buttons
                    // as leagues.
                    for (int i = 0; i < leaderboard.leagues.Length; i++)
                    {
                        Leaderboard.League league = leaderboard.leagues[i];
                        LeaderBoardLeague info = league.info;

                        // One watch per league, however often the player data fills.
                        league.filled.StopWatch(LeagueFilled);
                        league.filled.Watch(LeagueFilled);

                        if (yourLeague != null)
                        {
                            ShowLeague(leaderboard.you.leagueID);
                        }
                        else
                        {
                            // A player without a league of their own sees "steel", and the
                            // highlight goes to the last button.
                            ShowLeague("steel");
                            SelectLeagueBtn(btns[btns.Length-1]);
                        }

                        btns[i].SetData(info, yourLeague);
                    }

                    containerButtons.gameObject.SetActive(true);
                    disableSound = false;
                }
            });
        }

        void OnEnable()
        {
            tweenPopup.Show();
            var leaderboard = STATE.backend.leaderboard;
            if (!leaderboard.you.filled.val && !leaderboard.you.pending)
            {
                // Asks for the position only when it is neither known nor already pending.
                leaderboard.getMyPositionAsk.Trigger();
            }

            STATE.deltaDna.Leaderboard.PanelShow();
            // Start time for the seconds reported on close.
            visibleTimestamp = Game.STATE.app.pTimeNow.val;

            containerButtons.gameObject.SetActive(false);
            HideItems();

            // Runs for as long as the dialog is open; OnDisable stops it.
            coLoad = StartCoroutine(LoadPhotos());

            // Position data that came while the dialog was closed is shown now.
            if (leaderboard.you.filled.val)
            {
                leaderboard.you.filled.SetByForce(true);
            }
        }

        void LeagueFilled(bool filled)
        {
            // Redraws the last requested league; ShowLeague does nothing if that league is already
            // on screen.
            if (filled)
            {
                ShowLeague(selected);
            }
        }

        void OnDisable()
        {
            var lbk = STATE.backend.leaderboard;
            // Flags and items are dropped so the next opening requests fresh data.
            lbk.you.filled.val = false;
            foreach ( var league in lbk.leagues ) {
                league.filled.val = false;
                league.items = null;
            }
            fastLeagueSelect = true;

            // An open time of 90.7 seconds reports 90, because the cast drops the fraction.
            var seconds = (int)(Game.STATE.app.pTimeNow.val - visibleTimestamp).TotalSeconds;
            STATE.deltaDna.Leaderboard.PanelHide(seconds);
            // Cleared so ShowLeague's early return does not skip the first league after reopening.
            selected = string.Empty;
            selectedVisible = string.Empty;

            if (coLoad != null)
            {
                StopCoroutine(coLoad);
                coLoad = null;
            }

            if (photos != null)
            {
                qLoad.Clear();
                // List rows let go of their textures before those textures are destroyed.
                foreach (var item in items)
                {
                    item.SetAvatar(null);
                }
                foreach (var photo in photos)
                {
                    Destroy(photo.Value);
                }

                photos.Clear();
            }
        }

        #endregion

        void ClickLeague(string leagueID)
        {
            // A click on the league already shown does nothing, not even the sound.
            if ( selectedVisible == leagueID ) return;
            if ( !disableSound ) {
                STATE.sound.playBreak.SetByForce("btn");
            }

            ShowLeague(leagueID);
        }

        void ShowLeague(string leagueID)
        {
            if ( selectedVisible == leagueID ) return;

            selected = leagueID;
            // Every row and message is hidden before drawing, so only the new league's rows show.
            HideItems();

            var league = STATE.backend.api.leaderboard.GetLeague(leagueID);

            // Null items mean the league has not arrived yet. The request goes out only if none is
            // pending and the league is not filled, and LeagueFilled redraws on arrival.
            if ( league.items != null )
            {
                disableSound = true;
                selectedVisible = selected;

                if ( league.items.Length != 0 )
                {
                    scrollRect.StopMovement();
                    scrollRect.verticalNormalizedPosition = 1f;

                    var yourData = STATE.backend.api.leaderboard.GetYourData();
                    // The player row shows only for their own league; other leagues show either a
                    // passed note or how much score is missing.
                    var inYourLeague = selected == STATE.CONT.profile.league.Id;

                    if (inYourLeague)
                    {
                        player.gameObject.SetActive(true);
                        player.SetData(yourData, null);
                        UpdateAvatar(player);
                    }
                    else
                    {
                        if (yourData != null && yourData.score >= league.info.minScore)
                        {
                            txtPassed.gameObject.SetActive(true);
                        }
                        else
                        {
                            // A null yourData counts as score 0; with minScore 5000 and score 3200
                            // the text reads 1800, followed by the league's bet range and the
                            // localized chips word.
                            var yourScore = yourData != null ? yourData.score : 0;
                            needMore.SetActive(true);
                            txtNeedMore.text = (league.info.minScore - yourScore).ToString();
                            var chipsName = STATE.localization.actionGetText("TxtLeaderChips");
                            txtNeedMoreLimits.text = Utilz.ParseBetText(league.info.betRange[0]) + " - " + Utilz.ParseBetText(league.info.betRange[1]) + " " + chipsName;
                        }
                    }

                    // Row i shows league item i, so items must hold at least as many rows as the
                    // league has entries.
                    for (int i = league.items.Length - 1; i >= 0; i--)
                    {
                        items[i].gameObject.SetActive(true);
                        items[i].SetData(league.items[i], yourData);
                        UpdateAvatar(items[i]);
                    }

                    // In diamond the top entries move from the list to the podium rows. With 2
                    // entries, items[0] and items[1] hide, itemDiamond1 and itemDiamond2 show, and
                    // itemDiamondSecond appears.
                    if (league.info.id == "diamond")
					{
                        if (league.items.Length > 2)
                        {
						    items[2].gameObject.SetActive(false);
						    itemDiamond3.gameObject.SetActive(true);
						    itemDiamond3.SetData(league.items[2], yourData);
						    UpdateAvatar(itemDiamond3);
                        }

						if (league.items.Length > 1)
						{
                            items[1].gameObject.SetActive(false);
							itemDiamondSecond.gameObject.SetActive(true);
                            itemDiamond2.gameObject.SetActive(true);
							itemDiamond2.SetData(league.items[1], yourData);
							UpdateAvatar(itemDiamond2);
						}

						items[0].gameObject.SetActive(false);

                        itemDiamond1.gameObject.SetActive(true);
                        itemDiamond1.SetData(league.items[0], yourData);
                        UpdateAvatar(itemDiamond1);
					}
                }
                else
                {
                    // An empty league shows its own message for gold, platinum and diamond, and
                    // the generic one otherwise.
                    switch (league.info.id)
                    {
                        case "gold":
                            listEmptyGold.SetActive(true);
                            break;
                        
                        case "platinum":
                            listEmptyPlatinum.SetActive(true);
                            break;

                        case "diamond":
                            listEmptyDiamond.SetActive(true);
                            break;

                        default:
                            listEmpty.SetActive(true);
                            break;
                    }
                }

                disableSound = false;
            }
            else if ( !league.pending && !league.filled.val )
            {
                new SocketRequestLeaderboardLeagueAsk(leagueID).Send();
            }
        }

        void HideItems()
        {
            this.player.gameObject.SetActive(false);
            this.needMore.SetActive(false);
            this.txtPassed.gameObject.SetActive(false);
            this.listEmpty.SetActive(false);
            this.listEmptyGold.SetActive(false);
            this.listEmptyPlatinum.SetActive(false);
            this.listEmptyDiamond.SetActive(false);
            this.itemDiamondSecond.SetActive(false);
            this.itemDiamond1.gameObject.SetActive(false);
            this.itemDiamond2.gameObject.SetActive(false);
            this.itemDiamond3.gameObject.SetActive(false);
            foreach (var item in items)
            {
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A cache hit is shown at once; a miss clears the avatar and queues the row, which may be
        /// queued again if it is shown twice before loading.
        /// </summary>
        void UpdateAvatar(ModuleDialogLeaderItem item)
        {
            var url = item.data.avatarUrl;
            if ( photos.ContainsKey(url) )
            {
                item.SetAvatar(photos[url]);
            }
            else
            {
                item.SetAvatar(null);
                qLoad.Push(item);
            }
        }

        /// <summary>
        /// Never ends on its own. Each frame it takes at most one row from qLoad, waits for its
        /// download if needed, and falls back to the default avatars on a bad URL or an error.
        /// </summary>
        IEnumerator LoadPhotos()
        {
            while ( true )
            {
                if ( qLoad.Count > 0 )
                {
                    var item = qLoad.Pop();
                    var url = item.data.avatarUrl;
                    if ( Utilz.IsValidUrl(url) )
                    {
                        if ( photos.ContainsKey(url) )
                        {
                            item.SetAvatar(photos [url]);
                        }
                        else
                        {
                            var www = new WWW(url);
                            yield return www;
                            // A row rebound to another player meanwhile got its avatar from UpdateAvatar.
                            if ( item.data.avatarUrl != url )
                            {
                                continue;
                            }
                            if ( string.IsNullOrEmpty(www.error) )
                            {
                                if ( photos.ContainsKey(url) )
                                {
                                    item.SetAvatar(item.transform.GetSiblingIndex() < 2 ? texNoAvatarTop : texNoAvatar);
                                } else
                                {
                                    photos.Add(url, www.texture);
                                    item.SetAvatar(photos [url]);
                                }
                            }
                            else
                            {
                                item.SetAvatar(item.transform.GetSiblingIndex() < 2 ? texNoAvatarTop : texNoAvatar);
                            }
                        }
                    }
                    else
                    {
                        item.SetAvatar(item.transform.GetSiblingIndex() < 2 ? texNoAvatarTop : texNoAvatar);
                    }
                }

                // Yields on every pass, so an empty queue costs one check per frame.
                yield return null;
            }
        }

        /// <summary>
        /// Moves the highlight under the chosen button; choosing the same button again returns at
        /// once.
        /// </summary>
        public void SelectLeagueBtn (ModuleDialogLeaderButton btn) 
        {
            if (lastSelectedBtn == btn) {
                return;
            }

            lastSelectedBtn = btn;

            // SetParent keeps the world position by default, so after moving under the button's
            // first child the highlight is still where it was, and the tween starts from there.
            selection.SetParent(containerButtons);
            selection.SetAsFirstSibling();

            selection.SetParent(btn.transform.GetChild(0));

            // The jump goes straight to (0, -4.5) at scale 1, the same end values the tween uses.
            if (fastLeagueSelect) {
                ((RectTransform)this.selection.transform).anchoredPosition = new Vector2(0.0f, -4.5f);
                this.selection.localScale = Vector3.one;
                fastLeagueSelect = false;
            } else {
                if (coSelectLeagueBtn != null) {
                    // The tween runs on STATE.coroutinator.mono, not on this component, so it is
                    // stopped there before a new one starts.
                    STATE.coroutinator.mono.StopCoroutine(coSelectLeagueBtn);
                    coSelectLeagueBtn = null;
                }

                coSelectLeagueBtn = STATE.coroutinator.mono.StartCoroutine(CR_SelectLeagueBtn(leagueSelectTime));
            }
        }

        /// <summary>
        /// Eases position and scale from where they are to (0, -4.5) and scale 1 over duration
        /// seconds; with 0.25 and t at 0.125 the curve gives 0.5, which is halfway.
        /// </summary>
        private IEnumerator CR_SelectLeagueBtn(float duration) {
            var selRectTransform = ((RectTransform)this.selection.transform);
            var posA = selRectTransform.anchoredPosition;
            var scaleStart = this.selection.localScale;
            var t = 0.0f;

            while (t < duration) {
                var time = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f).Evaluate(t / duration);

                selRectTransform.anchoredPosition = Vector2.Lerp(posA, new Vector2(0.0f, -4.5f), time);

                selRectTransform.localScale = Vector2.Lerp(scaleStart, Vector2.one, time);

                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The loop can end before the curve reaches 1, so the end values are set exactly.
            selRectTransform.anchoredPosition = new Vector2(0f, -4.5f);
            selRectTransform.localScale = Vector2.one;

            this.coSelectLeagueBtn = null;
        }
    }
}
