/*
 * Plays the live stream for the current baccarat room into the RawImage while the panel is
 * enabled, and switches between a loading animation over a default texture and the live picture.
 * OnEnable starts the per-frame StreamCheck coroutine and the player, and OnDisable stops both and
 * unmutes the music. Outside the editor, changes to the app's active flag also start and stop the
 * player through CheckVisibility. ShowLoading and ShowStream share the isLoading flag and act only
 * when the state changes, so the music mute flag and the animation are not rewritten every frame.
 */
using System.Collections;
using UMP;
using UnityEngine;

namespace nModule.nView
{
    public class ModulePanelStream : ModuleVisible<nState.State.View.Panel.Stream>
    {
        public UnityEngine.UI.RawImage raw              = null;
        public Texture defaultTexture                   = null;
        public GameObject loadingAnim                   = null;

        private bool isLoading = false;
        /// <summary>
        /// Handle of the running StreamCheck loop, kept so OnDisable can stop it; null when no loop
        /// runs.
        /// </summary>
        private Coroutine coStreamCheck = null;

        /// <summary>
        /// Non-null only between StreamStart and StreamStop; StreamStart does nothing while it is
        /// set, so repeated starts never build a second player.
        /// </summary>
        private MediaPlayer player = null;

        protected override void OnRegister()
        {
            BindState(STATE.VIEW.PANEL.stream);
            Ready(false);
        }

        private void OnEnable()
        {
			// The app's active flag is watched only outside the editor, so in the editor the
			// stream keeps running when focus changes.
			if(!Application.isEditor)
            STATE.app.active.Watch(CheckVisibility);

            coStreamCheck = StartCoroutine(StreamCheck());

            StreamStart();
        }

        private void OnDisable()
        {
			if (!Application.isEditor)
            STATE.app.active.StopWatch(CheckVisibility);

            if (coStreamCheck != null)
            {
                StopCoroutine(coStreamCheck);
                coStreamCheck = null;
            }

            StreamStop();
            // ShowStream may have muted the music, and nothing runs ShowLoading after the panel is
            // off, so the flag is reset here.
            STATE.sound.muteMusic.val = false;
        }

        private void StreamStart()
        {
            if (player == null)
            {
                // An empty or null address leaves player null, so StreamCheck skips its state
                // checks and the loading view stays up.
                string url = Game.Stats.RoomBaccarat.RoomData.streamUrl;

                if (string.IsNullOrEmpty(url))
                {
                    Debug.LogWarning("Can't Load Stream - Empty or null link or/and display");
                    return;
                }

                Debug.Log("STREAM [START] - " + url);
				// All four cache sizes are 300 and hardware decoding is on; whether the Android
				// native player is used comes from the preloaded settings.
				var playerArgs = new PlayerArguments {
					UseNativePlayer = PreloadedSettings.Instance.UseAndroidNative,
					FileCaching = 300,
					LiveCaching = 300,
					DiskCaching = 300,
					NetworkCaching = 300,
					HardwareDecoding = PlayerArguments.ArgsState.Enable
				};
                // The player renders into the RawImage's GameObject, which is why raw.texture is
                // only touched while loading.
                player = new MediaPlayer(this,
                                 new GameObject[] { raw.gameObject },
								 playerArgs);
				player.DataSource = new System.Uri(url);
                player.PlaybackRate = 1.0f;
                player.Play();
            }
        }

        private void StreamStop()
        {
            if (player != null)
            {
                // Stop, remove every event handler, release, then null the field so a later
                // StreamStart builds a fresh player.
                player.Stop(true);
                player.EventManager.RemoveAllEvents();
                player.Release();
                player = null;
            }
        }

        private IEnumerator StreamCheck()
        {
            // Cleared first so the ShowLoading call below always acts, even if an earlier loop
            // left isLoading true.
            isLoading = false;
            ShowLoading();

            while (true)
            {
                // Whenever the texture has been cleared, the default texture is put back on the
                // next frame.
                if(raw.texture == null)
                {
                    raw.texture = defaultTexture;
                }

                if (player != null)
                {
                    // The stream shows only when the player is both ready and playing; any other
                    // moment, such as buffering, falls back to the loading view.
                    bool active = player.IsReady && player.IsPlaying;

                    if (active) ShowStream();
                    else ShowLoading();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Watch callback for the app's active flag: going inactive releases the player, and coming
        /// back builds a new one from the room's current address.
        /// </summary>
        private void CheckVisibility(bool visible)
        {
            if (visible)
            {
                StreamStart();
            }
            else
            {
                StreamStop();
            }
        }

        private void ShowLoading()
        {
            if (!isLoading)
            {
                raw.texture = defaultTexture;

                loadingAnim.SetActive(true);
                isLoading = true;
                loadingAnim.SetActive(true);
                STATE.sound.muteMusic.val = false;
            }
        }

        private void ShowStream()
        {
            if (isLoading)
            {
                loadingAnim.SetActive(false);
                isLoading = false;
                // The live stream carries the dealer's sound: the music fades out while it plays.
                STATE.sound.muteMusic.val = true;
            }
        }

        /// <summary>
        /// The player is also released when the application quits.
        /// </summary>
        private void OnApplicationQuit()
        {
            StreamStop();
        }
    }
}
