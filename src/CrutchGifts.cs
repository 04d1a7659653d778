/*
 * Keeps a static cache of gift textures keyed by gift ID. AddViews creates an empty GiftView for
 * each new ID and starts a download on the shared coroutine runner. GetNormalView and GetSmallView
 * answer at once from a loaded texture, or else queue the callback on that view's event, which
 * fires when LoadGiftView stores the texture. At most four downloads run together, tracked by
 * currentReq. An unknown ID only logs a warning, and a queued callback stays pending if its
 * download fails.
 */
using System.Collections.Generic;
using UnityEngine;
using static nModule.nBackend.Payload;
using nModule;
using UnityEngine.Networking;
using System.Collections;

public static class CrutchGifts
{
    public static Dictionary<string, GiftView> views = new Dictionary<string, GiftView>();

    public static void GetNormalView(string id, System.Action<string, Texture2D> callback)
    {
        GetView(id, false, callback);              
    }

    public static void GetSmallView(string id, System.Action<string, Texture2D> callback)
    {
        GetView(id, true, callback);
    }

    private static void GetView(string id, bool isSmall, System.Action<string, Texture2D> callback)
    {
        if (views.ContainsKey(id))
        {
            if (isSmall)
            {
                if (views[id].small != null)
                {
                    callback(id, views[id].small);
                }
                else
                {
                    // The lambda looks up views[id] when it fires, so it receives the texture that
                    // LoadGiftView has just stored.
                    views[id].onSmallLoaded += () => { callback(id, views[id].small); };
                }
            }
            else
            {
                if (views[id].normal != null)
                {
                    callback(id, views[id].normal);
                }
                else
                {
                    views[id].onNormalLoaded += () => { callback(id, views[id].normal); };
                }
            }
        }
        else
        {
            Debug.LogWarning("No such Gift ID: " + id);                    
        }
            
    }

    public static void AddViews(List<GiftDescription> giftDatas)
    {                            
        foreach (GiftDescription data in giftDatas)
        {
            // A repeated ID is skipped, so each gift is downloaded once however many times
            // AddViews sees it.
            if (!views.ContainsKey(data.id))
            {
                views.Add(data.id, new GiftView());
                Game.STATE.coroutinator.mono.StartCoroutine(LoadGiftView(data));
            }                            
        }            
    }

    static int currentReq = 0;
    static IEnumerator LoadGiftView(GiftDescription data)
    {
        // Coroutines run on the main thread, so the check and the increment cannot interleave.
        // With ten gifts queued, four start and the rest poll each frame until a slot frees.
        yield return new WaitUntil(() => currentReq < 4);
        currentReq++;

        for (int i = 0; i < 2; i++)
        {
            // Pass 0 fetches the medium image into normal, and pass 1 fetches the small image into
            // small.
            string url = (i ==0) ? data.view.mediumImg : data.view.smallImg;

            if (Utilz.IsValidUrl(url))
            {
                var www = UnityWebRequest.GetTexture(url);
                yield return www.Send();

                if (!www.isError)
                {
                    GiftView s = views[data.id];
                    var tex = DownloadHandlerTexture.GetContent(www);
                    if(i==0)
                    {
                        s.normal = tex;
                        s.NormalLoadedInvoke();
                    }else
                    {
                        s.small = tex;
                        s.SmallLoadedInvoke();
                    }
                }
                else
                {
                    Debug.LogWarning("Can't load Gift ICON (" + url + ") - " + www.error);
                }
                www.Dispose();
            }
            else
            {
                Debug.LogWarning("Invalid GIFT url - " + url);
            }
        }
        // The slot is released after both passes, whether they loaded, failed or were skipped.
        currentReq--;
    }

    public class GiftView
    {
        public string id;

        public Texture2D normal;
        public event System.Action onSmallLoaded = () => { };

        public Texture2D small;
        public event System.Action onNormalLoaded = () => { };

        public void SmallLoadedInvoke()
        {   
            onSmallLoaded();            
            // Every handler is removed after the call, so each queued callback runs once.
            foreach (var d in onSmallLoaded.GetInvocationList())
            {
                onSmallLoaded -= (System.Action)d;
            }
        }

        public void NormalLoadedInvoke()
        {
            onNormalLoaded();
            foreach (var d in onNormalLoaded.GetInvocationList())
            {
                onNormalLoaded -= (System.Action)d;
            }
        }
    }
}
