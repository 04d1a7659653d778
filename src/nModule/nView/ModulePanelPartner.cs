/*
 * Shows the table partner's panel: nickname, chip count, league badge and avatar, or an invite
 * placeholder when the seat is empty. The bound partner state calls PartnerIn, PartnerUpdate and
 * PartnerOut. These fill or clear the view and keep the last profile and purse, so that OnEnable
 * can redraw or clear the panel after it was hidden. Avatars download in a coroutine, and the URL
 * being shown is cached so the same photo is not fetched twice.
 */
using nState;
using System;
using System.Collections;
using System.Collections.Generic;
using static nModule.nBackend.Payload;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace nModule.nView
{
    public class ModulePanelPartner : ModuleVisible<nState.State.View.Panel.Partner> {
        public GameObject details, invite;
        public RawImage rawAvatar, rawLeague;
        public Button btnAvatar;
        public Text txtName, txtChips;
        public Button btnTip;

        /// <summary>
        /// Each texture's asset name is used as the league id key when OnRegister builds
        /// leaguesMap.
        /// </summary>
        public Texture2D[] leagues;   //  So we can look up each league image

        private Dictionary<string, Texture2D> leaguesMap;
        private Profile profile;
        private Purse purse;
        /// <summary>
        /// URL of the avatar being shown or loading. LoadPhoto sets it only for valid URLs, and
        /// PartnerOut resets it so the next partner reloads the photo.
        /// </summary>
        private string avatarUrl;

        protected override void OnRegister() {
            BindState(STATE.VIEW.PANEL.partner);
            Ready();

            leaguesMap = new Dictionary<string, Texture2D>();
            // Dictionary.Add throws if two league textures share a name, so each texture name must
            // be unique.
            foreach (var l in leagues)
                leaguesMap.Add(l.name, l);

            btnTip.onClick.AddListener(() => {
                // The id and nickname go into the dialog state before ShowTip fires, so the tip
                // dialog reads the current partner. SetByForce is used here so that tipping the
                // same nickname twice still triggers.
                STATE.VIEW.DIALOG.privateRoom.playerID = this.profile.id;
                STATE.VIEW.DIALOG.privateRoom.playerNickname = this.profile.nickname;

                STATE.VIEW.DIALOG.privateRoom.ShowTip.SetByForce(this.profile.nickname);
            });

            state.actionIn = PartnerIn;
            state.actionUpdate = PartnerUpdate;
            state.actionOut = PartnerOut;

            btnAvatar.onClick.AddListener(() => {
                // profile is null while the seat is empty (after PartnerOut), so the click does
                // nothing then.
                if (profile != null) {
                    STATE.VIEW.DIALOG.profile.profileID = profile.id;
                    STATE.VIEW.DIALOG.profile.visible.val = true;
                }
            });
        }


        void OnEnable() {
            // Replays the last known partner when the panel becomes visible again. With no partner
            // it resets to the invite view.
            if (profile != null) {
                PartnerIn(profile, purse);
            }
            else {
                PartnerOut();
            }
        }


        void OnDisable() {
            PartnerOut();
        }

        /// <summary>
        /// Entering and updating draw the same view, so entry just delegates to the update.
        /// </summary>
        void PartnerIn(Profile profile, Purse purse) {
            PartnerUpdate(profile, purse);
        }

        void PartnerUpdate(Profile profile, Purse purse) {
            btnTip.gameObject.SetActive(true);
            invite.gameObject.SetActive(false);
            details.SetActive(true);

            this.profile = profile;
            this.purse = purse;
            state.nickname = profile.nickname;
            state.leagueId = profile.leagueId;

            txtName.text = Utilz.Truncate(profile.nickname);
            txtChips.text = Utilz.ShowStats(purse.chips);

            // The badge is hidden first, so an empty or unknown league id leaves no stale image
            // from the previous partner.
            rawLeague.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(profile.leagueId)) {
                if (leaguesMap.ContainsKey(profile.leagueId)) {
                    rawLeague.gameObject.SetActive(true);
                    rawLeague.texture = leaguesMap[profile.leagueId];
                    rawLeague.SetNativeSize();
                }
                else {
                    Debug.LogWarning("PanelPartner: No such League - '" + profile.leagueId + "'");
                }
            }

            // Same URL as last time: no download. The avatar is shown only if an earlier load put
            // a texture in place, e.g. it stays hidden while the first download is still running.
            if (avatarUrl == profile.avatarUrl) {
                rawAvatar.gameObject.SetActive(rawAvatar.texture != null);
            }
            else {
                rawAvatar.gameObject.SetActive(false);
                StartCoroutine(LoadPhoto(profile.avatarUrl));
            }
        }


        void PartnerOut() {
            profile = null;
            purse = null;
            btnTip.gameObject.SetActive(false);
            invite.gameObject.SetActive(true);
            details.SetActive(false);
            avatarUrl = String.Empty;
            rawAvatar.gameObject.SetActive(false);
            if (rawAvatar.texture != null) {
                // Each downloaded texture is created per load, so it is destroyed here before the
                // reference is dropped.
                Destroy(rawAvatar.texture);
                rawAvatar.texture = null;
            }
        }


        IEnumerator LoadPhoto(string url) {
            if (Utilz.IsValidUrl(url)) {
                // avatarUrl is set before the download finishes, so an update with the same URL
                // during the download will not start a second one.
                avatarUrl = url;
                var www = new WWW(url);
                yield return www;

                if (String.IsNullOrEmpty(www.error)) {
                    rawAvatar.texture = www.texture;
                    rawAvatar.gameObject.SetActive(true);
                }
                else {
                    Debug.LogWarning("Can't load Avatar Photo (" + url + ") - " + www.error); 
                }
            }

        }

    }
}
