/*
 * Keeps static registries of popup template views and named popup queues under one module
 * instance, and gives other code static calls to create, show and hide popups. OnRegister must run
 * before any static call: it stores the instance, hides every View child (inactive ones included),
 * indexes them by name without regard to case, and then lets PopupApi create its queues. Create
 * clones a template under this module, while Show and Hide hand the work to the named Queue. An
 * unknown queue or view name is logged as an error and gives null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace nModule.nView.nPopups
{
    public class ModulePopups : ModuleVisible<nState.State.View.Popups>
    {
        /// <summary>
        /// Queues by name, filled only by AddQueue; unlike mViews this lookup is case-sensitive.
        /// </summary>
        private static Dictionary<string, Queue> mQueue                   = new Dictionary<string, Queue>();

        private static ModulePopups              mInstance                = null;
        private static Dictionary<string, View>  mViews                   = null;

        protected override void OnRegister()
        {
            mInstance = this;

            // Passing true also finds inactive View children; each one is a template and is hidden
            // at once.
            var views = gameObject.GetComponentsInChildren<View>(true).ToList();
            views.ForEach(c => c.gameObject.SetActive(false));
            // Two templates whose names differ only in case would make ToDictionary throw.
            mViews = views.ToDictionary(p => p.name, p => p, System.StringComparer.InvariantCultureIgnoreCase);

            // mInstance is set above before this runs, which AddQueue needs in order to parent new
            // queues.
            PopupApi.CreateQueues();

            gameObject.SetActive(true);
            BindState(STATE.VIEW.popups);
            Ready(false);
        }

        public static nState.State State
        {
            get { return mInstance.STATE; }
        }

        /// <summary>
        /// The first call for a name builds a full-size child with a T component; later calls
        /// return the existing queue cast to T (null if it was made as another type) and ignore
        /// sortingOrder.
        /// </summary>
        public static T AddQueue<T>(string name, int sortingOrder = 0) where T: Queue
        {
            if (!mQueue.ContainsKey(name))
            {
                var q = new GameObject(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
                q.transform.SetParent(mInstance.transform, false);
                var r = q.GetComponent<RectTransform>();
                // Anchors from 0 to 1 with a zero sizeDelta stretch the queue over the whole
                // module.
                r.anchorMin = new Vector2(0, 0);
                r.anchorMax = new Vector2(1, 1);
                r.sizeDelta = new Vector2(0, 0);
                mQueue[name] = q;

                // Only a positive order gets its own Canvas that draws above the others, with its
                // own raycaster so its popups take taps; 0 uses the parent's sort order.
                if (sortingOrder > 0)
                {
                    var c = q.gameObject.AddComponent<Canvas>();
                    c.overrideSorting = true;
                    c.sortingOrder = sortingOrder;
                    q.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
                }

                return q;
            }

            return GetQueue<T>(name);
        }

        public static T GetQueue<T>(string name) where T : Queue
        {
            Queue q;

            if (mQueue.TryGetValue(name, out q))
            {
                // The as cast gives null rather than throwing when the stored queue is not a T.
                return q as T;
            }

            return null;
        }

        public static View Show(string name, string queue)
        {
            Queue q = null;

            if (mQueue.TryGetValue(queue, out q))
            {
                // The queue's Show decides how the named view is shown and returns it.
                return q.Show(name);
            }

            Debug.LogErrorFormat("[ModulePopup.Show] Queue '{0}' not found!", queue);
            return null;
        }

        public static void Hide(View view)
        {
            if (view == null)
            {
                Debug.LogErrorFormat("[ModulePopup.Hide] View is 'null'!");
                return;
            }

            view.Hide();
        }

        public static void Hide(string queue)
        {
            Queue q = null;

            if (mQueue.TryGetValue(queue, out q))
            {
                q.Hide();
            }
            else
            {
                Debug.LogErrorFormat("[ModulePopup.Hide] Queue '{0}' not found!", queue);
            }
        }

        public static View Create(string name)
        {
            View controller;
            if (mViews.TryGetValue(name, out controller))
            {
                // Clones the template under the module, renames it so it drops Unity's (Clone)
                // suffix, and hands it the module's state.
                var newController = Instantiate(controller, mInstance.transform, false);
                newController.name = name;
                newController.mState = State;
                return newController;
            }

            Debug.LogErrorFormat("[ModulePopup.Create] Not possible to find Controller with the following name: {0}!",
                                 name);
            return null;
        }
    }
}
