/*
 * Shows the friend rows of the profile dialog. SetData rebuilds the content container from an
 * array of persons, adds a spacer hint when there are fewer than four rows, and starts a coroutine
 * that fills in each row's avatar. PreInit must be called first: it supplies the MonoBehaviour
 * that runs the coroutine and creates the item list and the texture cache keyed by URL. Cached
 * textures outlive SetData and ClearData, so a URL seen again is shown without a new download.
 */
using nModule.nCont;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ProfileFriends : MonoBehaviour
    {
        public Transform content;
        public GameObject itemPrefab;
        public GameObject itemHintPrefab;
        public ScrollRect scroll;

        private List<ProfileFriendsItem> items;
        /// <summary>
        /// Only successful downloads are added, and nothing here ever removes an entry.
        /// </summary>
        private Dictionary<string, Texture2D> photos;
        /// <summary>
        /// Coroutines run on this host rather than on the panel, so loading goes on while the
        /// panel's GameObject is inactive, for example while the stats tab is shown.
        /// </summary>
        private MonoBehaviour mono;
        private Coroutine coLoad;

        public void PreInit(MonoBehaviour mono)
        {
            this.mono = mono;

            items = new List<ProfileFriendsItem>();
            photos = new Dictionary<string, Texture2D>();
        }

        public void SetData(PlayerPerson[] data)
        {
            Utilz.ClearContainer(content);
            items.Clear();

            foreach (var item in data)
            {
                var itemGO = Object.Instantiate(itemPrefab);
                var itemComp = itemGO.GetComponent<ProfileFriendsItem>();

                itemComp.transform.SetParent(content, false);

                itemComp.SetData(item);

                items.Add(itemComp);
            }

            // With 2 friends, a hint fills the leftover viewport height and scrolling is off.
            // Exactly 4 rows fill the view, so there is still no scrolling; 5 or more rows turn
            // scrolling on.
            if (data.Length < 4)
            {
                Object.Instantiate(itemHintPrefab).transform.SetParent(content, false);
                AlignHint(data.Length);
                scroll.vertical = false;
            }
            else if (data.Length == 4)
            {
                scroll.vertical = false;
            }
            else
            {
                scroll.vertical = true;
            }

            // A previous load still running walks the old list, so it is stopped first.
            if (coLoad != null)
            {
                mono.StopCoroutine(coLoad);
            }
            coLoad = mono.StartCoroutine(LoadPhotos());
        }

        public void ClearData()
        {
            Utilz.ClearContainer(content);

            // After ClearData the container holds a single hint row rather than nothing.
            Object.Instantiate(itemHintPrefab).transform.SetParent(content, false);
            items.Clear();

            if (coLoad != null)
            {
                mono.StopCoroutine(coLoad);
                coLoad = null;
            }
        }

        private void AlignHint(int dataLen)
        {
            // Leftover height is the viewport height minus one row height per friend, e.g. 600 -
            // 120 * 2 = 360. It is written to the last child of scroll.content, which is the hint
            // just added to content.
            var height = scroll.viewport.rect.height - (itemPrefab.transform as RectTransform).sizeDelta.y * dataLen;
            scroll.content.GetChild(scroll.content.childCount - 1).GetComponent<LayoutElement>().preferredHeight = height;
        }

        private IEnumerator LoadPhotos()
        {
            foreach (var item in items)
            {
                var url = item.data.PhotoUrl;

                // A cached texture is reused directly. Otherwise the avatar stays hidden until its
                // download ends; rows load one at a time, in order.
                if (photos.ContainsKey(url))
                {
                    item.rawAvatar.gameObject.SetActive(true);
                    item.rawAvatar.texture = photos[url];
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
                            photos.Add(url, www.texture);
                            item.rawAvatar.texture = photos[url];
                            item.rawAvatar.gameObject.SetActive(true);
                        }
                        else
                            Debug.LogWarning("Can't Dealer Photo (" + url + ") - " + www.error);
                    }
                }
            }

            // Clearing the handle on completion tells SetData and ClearData there is nothing left
            // to stop.
            coLoad = null;
        }
    }
}
