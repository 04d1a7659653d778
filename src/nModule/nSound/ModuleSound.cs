/*
 * Plays the game's music and named sound effects through Unity AudioSources, and only when the
 * stored sound setting is on. On registration it binds the sound state and builds one AudioSource
 * per clip, keyed by clip name. It then starts the looping music and subscribes to the state
 * signals that play, stop, fade in or restart effects and that recheck or mute the music. Music
 * volume is driven by a single fade coroutine kept in a field, which CheckMusic replaces on every
 * call.
 */
using nCore;
using nState;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace nModule.nSound
{
    public class ModuleSound : ModuleWithState<State.Sound>
    {

        /**************************/
        //   Properties
        /**************************/
        public AudioSource music;
        /// <summary>
        /// Each clip gets its own AudioSource on this GameObject in OnRegister, and its name is the
        /// key that play and stop signals use.
        /// </summary>
        public AudioClip[] sounds;

        /**************************/
        //   Privates
        /**************************/
        private Dictionary<string, AudioSource> sources;
        /// <summary>
        /// Set only through MuteMusic; CheckMusic combines it with the sound setting to pick the
        /// music target.
        /// </summary>
        private bool muted;
        /// <summary>
        /// Handle of the running music fade, kept so the next CheckMusic can stop it before
        /// starting another.
        /// </summary>
        private Coroutine fade;

        public ModuleSound()
            : base()
        {

        }

        protected override void OnRegister()
        {
            BindState(STATE.sound);
            Ready(true);
            // The dictionary is filled before the watchers below are attached, so any signal
            // handler that runs can already find every source.
            sources = new Dictionary<string, AudioSource>();
            for (int i = 0; i < sounds.Length; i++)
            {
                var sound = gameObject.AddComponent<AudioSource>();
                sound.clip = sounds[i];
                // Any clip whose name contains "loop", in any letter case, repeats until stopped.
                if (sounds[i].name.ToLower().Contains("loop")) sound.loop = true;
                if (sounds[i].name == "girl_respawn") sound.volume = 0.3f;
                // Clip names are the keys, so two clips with the same name make Add throw.
                sources.Add(sounds[i].name, sound);
            }
            
            // Called with immediately set, so the fade has zero duration and the volume is set at
            // once, before the music starts playing.
            CheckMusic(true);

            music.loop = true;
            music.Play();

            STATE.sound.checkMusic.Watch(() => { CheckMusic(true); });
            STATE.sound.muteMusic.Watch(MuteMusic);
            // A plain play leaves a source that is already playing alone, while playBreak restarts
            // it from the start.
            STATE.sound.play.Watch((sound) => { PlaySound(sound); });
            state.playFade.Watch((sound) => { PlaySound(sound, false, false, true); });
            STATE.sound.stop.Watch((sound) => { StopSound(sound); });
            STATE.sound.playBreak.Watch((sound) => { PlaySound(sound, true); });
        }

        void MuteMusic(bool value)
        {
            muted = value;
            CheckMusic();
        }

        /// <summary>
        /// Target is 0.5 only when not muted and the sound setting is on; otherwise 0. Each call
        /// stops the fade still running, so the latest target wins.
        /// </summary>
        void CheckMusic(bool immediately = false)
        {
            if (fade != null) StopCoroutine(fade);
            // With immediately set the duration is 0, so CR_Fade skips its loop and sets the
            // target at once; otherwise the change takes 2 seconds.
            fade = StartCoroutine(CR_Fade(music, !muted && STATE.storage.settingsSound.val ? 0.5f : 0.0f, immediately? 0 : 2));
        }

        /// <summary>
        /// Interpolates from the current volume to the target once per frame; for example, from 0.5
        /// to 0 over 2 s, at t = 1 the volume is 0.25.
        /// </summary>
        IEnumerator CR_Fade(AudioSource snd, float level, float duration = 2f)
        {
            float t = 0;
            float levelStart = snd.volume;

            while (t < duration)
            {
                snd.volume = Mathf.Lerp(levelStart, level, t / duration);
                t += Time.deltaTime;

                yield return null;
            }

            // Sets the exact target, because the last frame inside the loop stops with t /
            // duration still below 1.
            snd.volume = level;
        }


        void PlaySound(string soundName, bool breakPlay = false, bool isLooped = false, bool useFade = false)
        {
            // With the sound setting off, nothing plays and missing names are not even reported.
            if (STATE.storage.settingsSound.val)
            {
                if (sources.ContainsKey(soundName))
                {
                    var s = sources[soundName];
                    // The source only starts if it is idle or a restart was asked for.
                    if (breakPlay || !s.isPlaying) {

                        if (useFade)
                            StartCoroutine(CR_FadePlay(s));
                        else
                            s.Play();

                    }  
                }
                else
                {
                    // Names absent from the dictionary only log a warning; null or empty names are
                    // ignored without one.
                    if (!string.IsNullOrEmpty(soundName))
                        Debug.LogWarning("Missing sound '" + soundName + "'");
                }
            }
        }

        /// <summary>
        /// Starts the source silent and raises its volume linearly to full; for example, half a
        /// second into the 2 s ramp the volume is 0.25.
        /// </summary>
        IEnumerator CR_FadePlay(AudioSource source, float duration = 2f)
        {
            float t = 0;
            source.volume = 0;
            source.Play();

            while (t < duration)
            {
                source.volume = Mathf.Lerp(0, 1, t / duration);
                t += Time.deltaTime;

                yield return null;
            }
            source.volume = 1;
        }

        void StopSound(string soundName)
        {
            // Unknown names are ignored, so a stop for a sound that was never loaded does nothing.
            if (sources.ContainsKey(soundName) && sources[soundName] != null)
                sources[soundName].Stop();
        }
    }
}
