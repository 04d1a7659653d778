/*
 * Announcement carousel. After each successful authentication it clears the old pages and requests
 * the announcement list. On the response it downloads every image in its own coroutine and adds a
 * page for each successful download, with unread announcements ahead of read ones. Read state is a
 * comma-separated id list in storage, and unreadCount rises for each loaded page and falls for
 * each already-read or newly viewed one. The view opens only after every download reports back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static nModule.nBackend.Payload;
using static nState.State;
using static nState.State.View.Dialog;
using nModule.nView.nPopups;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView.nDialog.nNews
{
    public class ModuleDialogNews : ModuleVisible<DialogNews>
    {
        public Button[] btnClose;
        public TweenPopup tweenPopup;

        public ScrollRect rectNews;
        public ScrollSnap snapNews;

        [Space]
        public GameObject itemPrefab;
        
        public GameObject paginator;
        public Transform paginatorTransform;

        [Space]
        public Button btnLeft;
        public Button btnRight;

        public Button btnDetails;
        public Text txtBtnDetails;
        public Text txtRibbon;
        public Button btnBack;

        /// <summary>
        /// Stays -1 until a page snaps; until then, opening resets to the first page.
        /// </summary>
        private int activePage = -1;
        private ModuleDialogNewsItem lastActiveItem;

        private List<ModuleDialogNewsItem> items = new List<ModuleDialogNewsItem>();
        /// <summary>
        /// Display order of the announcements; AddAnnouncement positions pages by their index in
        /// this list.
        /// </summary>
        private List<Announcement> dataSorted = new List<Announcement>();
        /// <summary>
        /// Set once every download has called back, or at once when the list is empty; until then
        /// OnEnable hides the view.
        /// </summary>
        private bool allDataParsed;

        /// <summary>
        /// Counts loaded pages only; a failed image download adds none.
        /// </summary>
        private int NewsCount => items.Count;

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.news);

            Ready(false);
            
            tweenPopup.OnHide.AddListener(HideView);

            // Expands the current page and hides the navigation; the back button reverses both.
            btnDetails.onClick.AddListener(() =>
            {
                if (items != null)
                {
                    items[activePage].ToggleDetails(true);
                    onDetailsClick(items[activePage], true);
                }
            });
            
            btnBack.onClick.AddListener(() =>
            {
                if (items != null)
                {
                    items[activePage].ToggleDetails(false);
                    onDetailsClick(items[activePage], false);
                }
            });

            btnLeft.onClick.AddListener(() =>
            {
                snapNews.ChangePage(false);
            });

            btnRight.onClick.AddListener(() =>
            {
                snapNews.ChangePage(true);
            });
            
            snapNews.Init();
            snapNews.OnSnap += onSnap;
            
            foreach (var button in btnClose)
            {
                button.onClick.AddListener(tweenPopup.Hide);
            }  
            
            Utilz.ClearContainer(rectNews.content);     

            STATE.backend.announcement.gotData.Watch(GotData);

            // Each authentication starts over; the requested list comes back through gotData into
            // GotData.
            STATE.connection.authOk.Watch(() =>
            {
                allDataParsed = false;
                CleanUp();
                STATE.backend.api.announcement.ListAsk();
            });
        }

        void GotData()
        {
            var readData = STATE.storage.news.val;

            var counter = 0;
            var serverData = STATE.backend.announcement.data;

            if (serverData != null) counter = serverData.Length;

            if (counter > 0)
            {
                dataSorted = new List<Announcement>();

                // Read ids are appended and unread ones are put in front. For server order A,B,C
                // with B read, the result is C,A,B. Each read one lowers unreadCount, offsetting
                // the raise AddAnnouncement makes when that page loads.
                for (int i = 0; i < serverData.Length; i++)
                {
                    if (System.Array.IndexOf(readData.Split(','), serverData[i].id) != -1)
                    {
                        dataSorted.Add(serverData[i]);
                        state.unreadCount.val--;
                    }
                    else
                    {
                        dataSorted.Insert(0, serverData[i]);
                    }
                }
                foreach (var item in dataSorted)
                {
                    STATE.coroutinator.mono.StartCoroutine(AddAnnouncement(item.img, item.data, item.id, item.title, item.btnTitle, () =>
                    {
                        // Every download calls back, failed or not, so counter reaches zero once
                        // all of them have finished.
                        counter--;
                        if (counter == 0 && !allDataParsed)
                        {
                            allDataParsed = true;                          
                            // Auto-opens only if no page has been snapped yet and the scene is not
                            // room. The tutorial-finished flag must be set with a stored state
                            // other than NotStarted, or the stored state must be above NotStarted.
                            if (activePage == -1)
                            {
                                snapNews.scroll.content.anchoredPosition = Vector2.zero;
                                if (STATE.VIEW.DIALOG.tutorial.isTutorialFinished.val && STATE.storage.tutorial.val != (int)Game.TutorialState.NotStarted ||
                                    (STATE.VIEW.scene.val != Scene.room && STATE.storage.tutorial.val > (int)Game.TutorialState.NotStarted))  
                                    if (STATE.VIEW.scene.val != Scene.room) ShowView();
                            }
                        }
                    }));
                }
            }
            else
            {
                // An empty or missing list counts as fully parsed, so opening shows the no-news
                // popup.
                allDataParsed = true;
            }
        }

        private void OnEnable()
        {
            if (allDataParsed)
            {
                // With no loaded pages the no-news popup replaces this dialog; the arrows appear
                // only when there is more than one page.
                var noNewsWindow = NewsCount <= 0;
                Show(noNewsWindow);
                
                btnLeft.gameObject.SetActive(NewsCount > 1);
                btnRight.gameObject.SetActive(NewsCount > 1);
            }
            else
            {
                HideView();
            }
        }

        private void OnDisable()
        {
            if (lastActiveItem != null)
            {
                // Collapses the details so the next opening shows the image.
                lastActiveItem.ToggleDetails(false);
            }
        }

        private void Show(bool showNoNewsPopup)
        {
            if (showNoNewsPopup)
            {
                HideView();
                PopupApi.ShowNoNews();
                return;
            }

            // Resets buttons and paginator to image mode; items[0] exists because the empty case
            // returned above.
            onDetailsClick(items[0], false);
            
            SetPaginatorIndex(activePage);
            // Keeps the content pinned at the origin on every tween frame while the popup animates
            // in.
            tweenPopup.Show().OnUpdate(() => rectNews.content.anchoredPosition = Vector2.zero);

            // With no snapped page, or nothing unread, jumps to the first page without animation
            // and shows its texts.
            if (activePage == -1 || state.unreadCount.val == 0)
            {
                snapNews.SnapTo(0, false);
                FadeText(txtRibbon, items[0].title, 0.3f);
                FadeText(txtBtnDetails, items[0].btnTitle, 0.3f);
            }
            
            ShowView();
        }

        private void CleanUp()
        {
            foreach (var item in items)
            {
                item.CleanUp();
                Destroy(item.gameObject);
            }

            items.Clear();
            dataSorted.Clear();

            Utilz.ClearContainer(rectNews.content);

            // Child 0 stays as the dot that AddAnnouncement clones; index -1 then dims every dot.
            for (int i = 1; i < paginatorTransform.childCount; i++)
            {
                Destroy(paginatorTransform.GetChild(i).gameObject);
            }

            activePage = -1;
            SetPaginatorIndex(activePage);
            state.unreadCount.val = 0;
        }

        IEnumerator AddAnnouncement(string url, string details, string id, string title, string btnTitle, System.Action callback)
        {
            WWW www = new WWW(url);
            yield return www;

            // A failed download only logs a warning and adds no page, but callback still runs.
            if (string.IsNullOrEmpty(www.error))
            {
                var item = Instantiate(itemPrefab, rectNews.content, false)
                    .GetComponent<ModuleDialogNewsItem>();

                item.SetData(www.texture, details, id, title, btnTitle);
                // Each page takes its place in dataSorted, in whatever order the downloads finish.
                var sortedIndex = dataSorted.FindIndex(a => a.id == id);
                // The page goes after every loaded page that comes earlier in dataSorted. With
                // order C,A,B: B loads and takes index 0, A then takes index 0, and C takes index
                // 0, giving C,A,B.
                var index = items.FindAll(i => dataSorted.FindIndex(a => a.id == i.id) < sortedIndex).Count;
                items.Insert(index, item);
                // Sibling order must match items so that a snap page index selects the right page.
                item.transform.SetSiblingIndex(index);
                
                // Every page after the first adds a clone of the paginator's first dot.
                if (NewsCount > 1)
                {
                    paginator.SetActive(true);

                    var prefab = paginator.transform.GetChild(0).gameObject;
                    Instantiate(prefab, paginator.transform, false);
                }

                rectNews.enabled = NewsCount > 1;
                SetPaginatorIndex(activePage);
                state.unreadCount.val++;
            }
            else
            {
                Debug.LogWarning($"Cant load Announcement image - '{url}'");
            }

            callback();
        }

        private void onSnap(int pageIndex)
        {
            if (activePage == pageIndex) return;

            FadeText(txtRibbon, items[pageIndex].title, 0.3f);
            FadeText(txtBtnDetails, items[pageIndex].btnTitle, 0.3f);

            activePage = pageIndex;
            SetPaginatorIndex(pageIndex);
            
            var itemId = items[pageIndex].id;
            var ids = STATE.storage.news.val;

            // The stored string is a comma-separated list of whole ids.
            if (System.Array.IndexOf(ids.Split(','), itemId) == -1)
            {
                // Appends the id, with a comma unless the list is empty: "" becomes "A", then
                // "A,B". Only a first view lowers unreadCount.
                ids += (ids == string.Empty ? string.Empty : ",") + itemId;
                state.unreadCount.val--;
            }
            STATE.storage.news.val = ids;
        }
        
        private void onDetailsClick(ModuleDialogNewsItem item, bool showDetails)
        {
            lastActiveItem = item;

            btnDetails.gameObject.SetActive(!showDetails);
            btnBack.gameObject.SetActive(showDetails);

            paginator.SetActive(!showDetails);

            if (NewsCount > 0)
            {
                btnLeft.gameObject.SetActive(!showDetails);
                btnRight.gameObject.SetActive(!showDetails);
            }
        }

        void SetPaginatorIndex(int pageIndex)
        {
            for (int i = 0; i < paginatorTransform.childCount; i++)
            {
                var image = paginatorTransform.GetChild(i).GetComponent<Image>();
                // The active dot is opaque white and the others are white at alpha 80 of 255, so
                // an index of -1 dims them all.
                if (i == pageIndex)
                    image.color = Color.white;
                else
                    image.color = new Color32(255, 255, 255, 80);
            }
        }

        void FadeText(Text txtItem, string txt, float duration)
        {
            // Fades out over duration, swaps the text once hidden, then returns to opaque white in
            // half the time: 0.3 s out and 0.15 s back in.
            DOTween.Sequence()
                    .Append(txtItem.DOFade(0, duration).OnComplete(() => txtItem.text = txt))
                    .Append(txtItem.DOColor(Color.white, duration/2));
        }
    }
}
