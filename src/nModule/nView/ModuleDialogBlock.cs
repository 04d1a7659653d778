/*
 * Blocking dialog bound to the window block state. When that state's showInfo or showUpdate fires,
 * it shows either a text message or an update notice with a store button, then triggers the view's
 * showBlock signal. Both buttons quit the application, and the store button first opens the URL
 * saved by the latest ShowUpdate.
 */
using nState;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModuleDialogBlock : ModuleVisible<State.View.Window.Block>
    {
        public Text txtInfo, txtUpdate;
        public Button btnExit, btnToStore;

        private string storeUrl;

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.WINDOW.block);
            Ready(false);
            state.showInfo.Watch(ShowInfo);
            state.showUpdate.Watch(ShowUpdate);
        }

        private void Awake()
        {
            btnExit.onClick.AddListener(() => Application.Quit());
            btnToStore.onClick.AddListener(() =>
            {
                Application.OpenURL(storeUrl);
                Application.Quit();
            });
        }

        public void ShowUpdate(string storeUrl)
        {
            // Saved for the store button. That button is made visible here and hidden by ShowInfo,
            // so a URL is stored whenever this method has shown it.
            this.storeUrl = storeUrl;
            txtInfo.gameObject.SetActive(false);
            txtUpdate.gameObject.SetActive(true);
            btnToStore.gameObject.SetActive(true);
            Block();
        }

        public void ShowInfo(string text)
        {
            txtInfo.gameObject.SetActive(true);
            txtInfo.text = text;
            txtUpdate.gameObject.SetActive(false);
            btnToStore.gameObject.SetActive(false);
            Block();
        }

        private void Block()
        {
            // Every path into the dialog ends here, so each showInfo or showUpdate also fires
            // showBlock.
            STATE.VIEW.showBlock.Trigger();
        }
    }
}
