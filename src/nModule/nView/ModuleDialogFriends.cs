/*
 * Runs the Facebook friends dialog. When the friend list is reported ready, RefreshFriendList
 * builds friendsData from friends sorted by chips followed by invitable people, with a parallel
 * friendsSelected array that starts all true. Each scroll-pool row holds two cells, and
 * onItemAppear turns the pool's row index into a data index through indexOffset. LoadPhotos
 * downloads avatars for pooled cells into photos keyed by data index, and it restarts when
 * scrolling nearly stops. Cell toggles reach OnItemToggle through the static callback, which keeps
 * friendsSelected, the select-all toggle and the invite button in step; Invite sends the ids of
 * selected entries not yet invited.
 */
using nState;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using nModule.nCont;
using static nState.State.View.Dialog;

namespace nModule.nView
{
    public class ModuleDialogFriends : ModuleVisible<Friends>
    {
        public Button btnClose, btnBgClose;
        public Button btnInvite;
        public Toggle togAll;
        public Transform container;
        public GameObject itemPrefab;
        public GameObject animLoading;

        public ScrollPool scrollPool;
        public TweenPopup tweenPopup;

        /// <summary>
        /// Keyed by position in friendsData, not by URL, so it is cleared whenever the list is
        /// rebuilt.
        /// </summary>
        private Dictionary<int, Texture2D> photos;
        private List<PlayerPerson> friendsData;
        /// <summary>
        /// Added to the row index the pool reports; it moves by one per appearing row, and by the
        /// pool size plus one when the scroll direction flips.
        /// </summary>
        private int indexOffset;
        private bool lastSpawnAtTop;
        /// <summary>
        /// Parallel to friendsData and null until a non-empty list is built; flags of invited
        /// entries are ignored wherever it is read.
        /// </summary>
        private bool[] friendsSelected;

        private Coroutine coLoad;

        //--------------------------------------------------

        #region On/Init/Evt

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.friends);
            Ready(false);
            // The callback is static, so every cell's toggle reports to the dialog that registered
            // last.
            ModuleDialogFriendsItem.OnToggleAction = OnItemToggle;
        }

        void Awake()
        {
            // Close buttons only start the hide tween; the view itself is hidden when the tween
            // reports it has finished.
            tweenPopup.OnHide.AddListener(HideView);
            btnClose.onClick.AddListener(tweenPopup.Hide);
            btnBgClose.onClick.AddListener(tweenPopup.Hide);

            photos = new Dictionary<int, Texture2D>();
            friendsData = new List<PlayerPerson>();

            btnInvite.onClick.AddListener(Invite);
            togAll.onValueChanged.AddListener(OnToggleAll);

            scrollPool.Init();
            scrollPool.OnItemAppear += onItemAppear;
            scrollPool.OnItemDisappear += onItemDisappear;
            scrollPool.OnScrollNearStop += onScrollNearStop;

            CleanUp();
        }

        void OnEnable()
        {
            tweenPopup.Show();

            togAll.interactable = false;
            animLoading.SetActive(true);
            btnInvite.interactable = true;

            Game.Stats.Facebook.GuiPanelEnter();
            // The listener is in place before the request is sent, and OnDisable removes it again.
            Game.Stats.Facebook.AddOnFacebookFriendListReadyListener(RefreshFriendList);
            STATE.facebook.module.SendRequestFriends(200);
        }

        void OnDisable()
        {
            CleanUp();

            if (Game.Stats.Facebook != null)
            {
                Game.Stats.Facebook.RemoveOnFacebookFriendListReadyListener(RefreshFriendList);
                if (Game.Stats.Facebook.GuiPanel != null)
                {
                    Game.Stats.Facebook.GuiPanel.BeforePanelHide();
                    STATE.deltaDna.Facebook.FriendPanelHide();
                    STATE.appsFlyer.events.SendFbInviteFriend();

                    Game.Stats.Facebook.GuiPanelExit();
                }
            }

            if (coLoad != null)
            {
                StopCoroutine(coLoad);
                coLoad = null;
            }
        }

        #endregion

        //--------------------------------------------------

        private void RefreshFriendList()
        {
            // Starts from empty so that a repeated ready report rebuilds the list instead of
            // appending to it.
            CleanUp();

            var friends = Game.Stats.Facebook.GuiPanel.Friends;
            var invitable = Game.Stats.Facebook.GuiPanel.InvitableFriends;

            // Either source may be null and is then skipped; friends always come before invitable
            // people.
            if (friends != null)
			{
                // Orders friends by chips ascending; equal chips have no fixed order.
                Array.Sort(friends, delegate(PlayerPerson a, PlayerPerson b)
                {
                    return a.Purse.chips.CompareTo(b.Purse.chips);
                });

                foreach (var friend in friends)
                {
                    friendsData.Add(friend);
                }
			}

            if (invitable != null)
            {
                foreach (var friend in invitable)
                {
                    friendsData.Add(friend);
                }
            }

			if (friendsData.Count > 0)
			{
                // Every entry starts selected, invited ones included; those flags are ignored by
                // the toggle and invite logic.
                friendsSelected = new bool[friendsData.Count];
                for (int i = 0; i < friendsSelected.Length; i++)
                {
                    friendsSelected[i] = true;
                }

				for (int i = 0; i < friendsData.Count; i++)
				{
					scrollPool.Add();
				}

                // Two entries share a row, so the content height is halved, and for an odd count
                // one row height is added back: 5 entries give rows for 0-1, 2-3 and 4.
                var size = new Vector2(scrollPool.scroll.content.sizeDelta.x, scrollPool.scroll.content.sizeDelta.y / 2);
                if ((friendsData.Count % 2) != 0)
				{
                    size.y += (scrollPool.prefab.transform as RectTransform).sizeDelta.y;
				}
                scrollPool.scroll.content.sizeDelta = size;

                // If select-all was off, this fires OnToggleAll, which turns on every non-invited
                // entry and every pooled cell bound to one, and enables the invite button.
                togAll.isOn = true;
                togAll.interactable = true;

                coLoad = StartCoroutine(LoadPhotos());
			}

            animLoading.SetActive(false);
            STATE.deltaDna.Facebook.FriendPanelShow();
        }

        void onItemAppear(RectTransform item, int dataIndex, bool spawnAtTop)
        {
            // Rejects indices outside 0..Count-1.
            if (dataIndex < 0 || dataIndex > friendsData.Count - 1)
            {
                return;
            }

            ModuleDialogFriendsItem item1 = item.GetChild(0).GetComponent<ModuleDialogFriendsItem>();
            ModuleDialogFriendsItem item2 = item.GetChild(1).GetComponent<ModuleDialogFriendsItem>();

            item1.gameObject.SetActive(true);
            item2.gameObject.SetActive(true);

            // Rows appearing downward in order take entries 0, 2, 4: row 0 plus offset 0, then row
            // 1 plus 1, then row 2 plus 2, with the offset growing by one each call. On a change
            // of direction the offset first moves by pool size plus one, for example 7 for a pool
            // of 6 rows, and then counts the other way.
            if (lastSpawnAtTop != spawnAtTop)
            {
                if (spawnAtTop)
                {
                    indexOffset -= scrollPool.pool.Count + 1;
                }
                else
                {
                    indexOffset += scrollPool.pool.Count + 1;
                }
            }

            if (spawnAtTop == false)
			{
				dataIndex = dataIndex + (indexOffset++);
			}
			else
			{
				dataIndex = dataIndex + (indexOffset--);
			}

            // Past the end, the row is hidden when appearing downward, and the index is clamped to
            // the last entry so the lookups below stay in range.
            if (dataIndex >= friendsData.Count)
            {
                if (spawnAtTop == false)
                {
                    item.GetChild(0).gameObject.SetActive(false);
                    item.GetChild(1).gameObject.SetActive(false);
                }
                dataIndex = friendsData.Count - 1;
            }

            item1.rawAvatar.enabled = false;
            item2.rawAvatar.enabled = false;
			
			item1.SetData(friendsData[dataIndex], dataIndex, friendsSelected[dataIndex]);

			if (photos.ContainsKey(dataIndex))
            {
                item1.rawAvatar.enabled = true;
                item1.rawAvatar.texture = photos[dataIndex];
            }
            else
            {
                item1.rawAvatar.enabled = false;
            }

            // The right slot is filled only when dataIndex + 1 is a valid entry.
            if ((dataIndex + 1) < friendsData.Count)
            {
                item2.SetData(friendsData[dataIndex + 1], dataIndex + 1, friendsSelected[dataIndex + 1]);

				if (photos.ContainsKey(dataIndex + 1))
                {
                    item2.rawAvatar.enabled = true;
                    item2.rawAvatar.texture = photos[dataIndex + 1];
                }
                else
                {
                    item2.rawAvatar.enabled = false;
                }
            }
            else
            {
                item2.gameObject.SetActive(false);
            }

            lastSpawnAtTop = spawnAtTop;
        }

        /// <summary>
        /// While a photo load is recorded in coLoad, every coroutine on this component is stopped;
        /// onScrollNearStop starts loading again.
        /// </summary>
        void onItemDisappear(RectTransform item, int poolIndex, bool isAtTop)
        {
            if (coLoad != null)
            {
                StopAllCoroutines();
            }
        }

        /// <summary>
        /// Visits both cells of every pooled row in order and downloads at most one photo at a
        /// time, waiting on each WWW before moving to the next cell.
        /// </summary>
        IEnumerator LoadPhotos()
        {
            for (int i = 0; i < scrollPool.pool.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    ModuleDialogFriendsItem item = scrollPool.pool[i].GetChild(j).GetComponent<ModuleDialogFriendsItem>();

                    if (item == null || item.rawAvatar == null)
                    {
                        continue;
                    }

                    // Skips a cell whose avatar already shows the texture cached for its index;
                    // every other case goes on.
                    if (!(item.rawAvatar == null || item.rawAvatar.texture == null || photos.ContainsKey(item.index) == false || item.rawAvatar.texture != photos[item.index]))
                    {
                        continue;
                    }

                    if (scrollPool.pool[i].GetChild(j).GetComponent<ModuleDialogFriendsItem>().data == null)
                    {
                        continue;
                    }

                    string url = scrollPool.pool[i].GetChild(j).GetComponent<ModuleDialogFriendsItem>().data.PhotoUrl;

                    // A cached photo is shown at once; otherwise the avatar object stays hidden
                    // until a download succeeds.
                    if (photos.ContainsKey(item.index))
                    {
                        item.rawAvatar.gameObject.SetActive(true);
                        item.rawAvatar.enabled = true;
                        item.rawAvatar.texture = photos[item.index];
                    }
                    else
                    {
                        item.rawAvatar.gameObject.SetActive(false);

                        if (Utilz.IsValidUrl(url))
                        {
                            var www = new WWW(url);
                            yield return www;

                            if (string.IsNullOrEmpty(www.error))
                            {
                                // Dictionary.Add throws on an existing key, so any entry for this
                                // index is removed first.
                                if (photos.ContainsKey(item.index))
                                {
                                    photos.Remove(item.index);
                                }

                                photos.Add(item.index, www.texture);

                                item.rawAvatar.enabled = true;
                                item.rawAvatar.texture = photos[item.index];
                                item.rawAvatar.gameObject.SetActive(true);
                            }
                            else
                            {
                                // On failure nothing is cached and the avatar stays hidden, so the
                                // next LoadPhotos run tries this URL again.
                                Debug.LogWarning("Can't Dealer Photo (" + url + ") - " + www.error);
                            }
                        }
                    }
                }
            }

            coLoad = null;
        }

        /// <summary>
        /// Runs on each change of a non-invited cell's toggle, with that cell's data index; invited
        /// entries never change their flag.
        /// </summary>
        private void OnItemToggle(bool isOn, int index)
        {
            if (friendsData[index].IsInvited)
            {
                return;
            }

            friendsSelected[index] = isOn;
            if (isOn)
            {
                // Turning one on sets select-all only when no non-invited entry is left
                // unselected, for example when the last unchecked friend is checked.
                var toggleAllValue = true;
                for (int i = 0; i < friendsSelected.Length; i++)
                {
                    if (friendsData[i].IsInvited == false && friendsSelected[i] == false)
                    {
                        toggleAllValue = false;
                        break;
                    }
                }

                if (toggleAllValue && (togAll.isOn == false))
                {
                    // The listener is detached around the change so OnToggleAll does not push the
                    // value back to every cell.
                    togAll.onValueChanged.RemoveListener(OnToggleAll);
                    togAll.isOn = true;
                    togAll.onValueChanged.AddListener(OnToggleAll);
                }

                this.btnInvite.interactable = true;
            }
            else
            {
                if (togAll.isOn)
                {
                    togAll.onValueChanged.RemoveListener(OnToggleAll);
                    togAll.isOn = false;
                    togAll.onValueChanged.AddListener(OnToggleAll);
                }

                // The invite button stays enabled while at least one non-invited entry is still
                // selected.
                var noneSelected = true;
                for (int i = 0; i < friendsSelected.Length; i++)
                {
                    if (friendsData[i].IsInvited == false && friendsSelected[i])
                    {
                        noneSelected = false;
                        break;
                    }
                }

                this.btnInvite.interactable = !noneSelected;
            }
        }

        /// <summary>
        /// Updates every non-invited flag, then the toggles of pooled cells bound to non-invited
        /// people; cells with null data are skipped.
        /// </summary>
        private void OnToggleAll(bool value)
        {
            this.btnInvite.interactable = value;

			for (int i = 0; i < friendsSelected.Length; i++)
			{
                if (friendsData[i].IsInvited == false)
                {
				    friendsSelected[i] = value;
                }
			}

			for (int i = 0; i < scrollPool.pool.Count; i++)
            {
                var item1 = scrollPool.pool[i].GetChild(0);
                var item2 = scrollPool.pool[i].GetChild(1);

                var item1toggleScript = item1.GetComponent<ModuleDialogFriendsItem>();
				if (item1toggleScript.data != null && item1toggleScript.data.IsInvited == false)
				{
                    // Changing a cell toggle fires its listeners, so OnItemToggle runs with the
                    // same value; the flag is already set and select-all already matches, so
                    // nothing more changes.
                    item1.GetComponent<Toggle>().isOn = value;
				}

                var item2toggleScript = item2.GetComponent<ModuleDialogFriendsItem>();
                if (item2toggleScript.data != null && item2toggleScript.data.IsInvited == false)
				{
                    item2.GetComponent<Toggle>().isOn = value;
				}
            }
        }

        void Invite()
        {
            List<string> ids = new List<string>();
            for (int i = 0; i < friendsData.Count; i++)
			{
                if (friendsSelected[i] && !friendsData[i].IsInvited)
				{
                    ids.Add(friendsData[i].Id);
				}
			}
            Game.STATE.facebook.module.InviteFriends(ids);
        }

        private void CleanUp()
        {
            indexOffset = 0;
            scrollPool.Clear();
            friendsData.Clear();
            friendsSelected = null;

            photos.Clear();
        }

        public void onScrollNearStop()
        {
            // Stops any running load first so only one LoadPhotos walks the pool, then starts over
            // from the first row.
            StopAllCoroutines();
            coLoad = StartCoroutine(LoadPhotos());
        }
    }
}
