/*
 * Drives the broadcaster panel, which shows the dealer's name, viewer count and avatar, plus the
 * top gift sender's nickname, count, avatar and league badge. OnRegister binds the tutorial or
 * normal broadcaster state based on variant. Each setData change triggers SetData to refresh the
 * panel, and each subscribed change slides the follow button in or out through ToggleFollow.
 * Avatars load asynchronously from URLs, and league badges are looked up by name in leaguesMap.
 */
namespace nModule.nView
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using DG.Tweening;
	using nBackend;
	using UnityEngine;
	using UnityEngine.UI;

	public class ModulePanelBroadcaster : ModuleVisible<nState.State.View.Panel.Broadcaster>
	{
		public RectTransform details;
		public Button btnFollow;
		public RectTransform rectFade;

		[Space]
		public Button btnAvatar;
		public RawImage rawAvatar;
		public Text txtName;
		public Text txtViewers;

		[Space]
		public Text txtTopName;
		public Button btnTopAvatar;
		public RawImage rawTopAvatar;
		public RawImage rawTopLeague;
		public Text txtTopCount;
		public Texture2D[] leagues;

		/// <summary>
		/// Maps texture name to league badge texture. Add throws on duplicate names in leagues.
		/// </summary>
		private Dictionary<string, Texture2D> leaguesMap;

		private Vector2? basePosDetails = null;
		/// <summary>
		/// -1 means no gift count has been shown yet, so the next count is written directly instead
		/// of animated.
		/// </summary>
		private int topCountOld = -1;
		private float durationFollow = 1f;


		protected override void OnRegister()
		{
			switch (variant) {
				case "tutorial":
					BindState(STATE.VIEW.PANEL.broadcasterTutorial);
					break;
				default:
					BindState(STATE.VIEW.PANEL.broadcaster);
					break;
			}
			// Starts hidden with the follow button, so the panel first shows only its base layout.
			Ready(false);
			state.setData.Watch(SetData);
			ToggleFollow(true, true, 0f);
			// A true value hides the follow button and a false value shows it, animated over
			// durationFollow.
			state.subscribed.Watch(s => { ToggleFollow(s, false, durationFollow); } );
		}

		
		private void Awake()
		{
			leaguesMap = new Dictionary<string, Texture2D>();
			foreach (var league in leagues)	leaguesMap.Add(league.name, league);
			
			btnAvatar.onClick.AddListener(
				() => {
					// An empty dealerId means no dealer data yet, so neither the profile request
					// nor the dialog is sent.
					if (state.dealerId != String.Empty) {
						new SocketRequestDealerProfileAsk(state.dealerId).Send();
						STATE.VIEW.DIALOG.broadcaster.visible.val = true;
					}
				}
			);
			btnTopAvatar.onClick.AddListener(
				() => {
					if (!string.IsNullOrEmpty(state.giftPlayerId)) {
						STATE.VIEW.DIALOG.profile.profileID = state.giftPlayerId;
						STATE.VIEW.DIALOG.profile.visible.val = true;
					}
				}
			);
			btnFollow.onClick.AddListener(
				() => {
					ToggleSubscribe(true);
					// Disabled here to block repeat clicks. Only ToggleFollow sets it back to
					// interactable.
					btnFollow.interactable = false;
				}
			);
		}

		/// <summary>
		/// hide true shrinks the follow button to 0, pushes rectFade to x 248 and moves details to
		/// zero after a third of the duration. hide false reverses all three. With duration 1, the
		/// button scales in 0.5 s, and when hiding, details start moving at about 0.33 s.
		/// </summary>
		private void ToggleFollow(bool hide, bool immediately, float duration)
		{
			var rectImg = btnFollow.image.rectTransform;
			// Captured on the first call, before any tween has moved details, so it holds the
			// authored position to return to.
			if (basePosDetails == null)
				basePosDetails = details.anchoredPosition;
			
			btnFollow.interactable = !hide;
			rectImg.DOScale(hide ? 0 : 1, immediately ? 0f : duration / 2f).SetEase(Ease.OutBack);
			rectFade.DOAnchorPos(hide ? new Vector2(248f, 0f) : Vector2.zero, immediately ? 0f : duration).SetEase(Ease.InQuart);
			details.DOAnchorPos(hide ? Vector2.zero : (Vector2) basePosDetails, immediately ? 0f : duration).SetEase(Ease.InQuart).SetDelay(hide ? (duration/3f): 0);
		}

		private void ToggleSubscribe(bool isOn)
		{
			// Sends the subscription change and records it in the deltaDna user events.
			new SocketRequestDealerSubscriptionAsk(state.dealerId, isOn).Send();
			
			if (isOn) 
				STATE.deltaDna.User.SubscribedToDealer(state.dealerId);
			else
				STATE.deltaDna.User.UnsubscribedFromDealer(state.dealerId);
		}

		private void OnEnable()
		{
			// Clears stale values so a reopened panel doesn't show the last dealer until SetData
			// runs.
			txtName.text = string.Empty;
			txtTopName.text = string.Empty;
			txtViewers.text = "0";
			txtTopCount.text = "-";
			rawAvatar.gameObject.SetActive(false);
			rawTopAvatar.gameObject.SetActive(false);
			rawTopLeague.gameObject.SetActive(false);
		}

		private void OnDisable()
		{
			// Makes the next gift count after re-enabling appear without the count-up animation.
			topCountOld = -1;
			ToggleFollow(true, true, 0f);
		}


		private void SetData()
		{
			// Builds the map here if Awake has not run yet, since SetData can fire from the state
			// watch.
			if (leaguesMap == null) {
				leaguesMap = new Dictionary<string, Texture2D>();
				foreach (var league in leagues)	leaguesMap.Add(league.name, league);
			}
			// Every data update also sends a fresh dealer status request.
			new SocketRequestDealerStatusAsk(state.dealerId).Send();
			txtName.text = state.dealerName;
			txtViewers.text = state.viewers;
			if (Utilz.IsValidUrl(state.dealerPhotoUrl)) {
				// Runs on the shared coroutine host, so the download is not tied to this panel's
				// active state.
				STATE.coroutinator.mono.StartCoroutine(
					LoadPhoto(state.dealerPhotoUrl, (Texture tex) => {
						rawAvatar.texture = tex;
						rawAvatar.gameObject.SetActive(true);
					})
				);
			} else {
				rawAvatar.gameObject.SetActive(false);
			}

			if (state.hasGift && state.giftCount > 0) {
				// Example: after a first count of 5, an update to 8 animates 5 to 8 with
				// ShowStatsFancy. A repeat of 8 just sets the text.
				if (topCountOld == -1) topCountOld = state.giftCount;
				if (topCountOld == state.giftCount)
					txtTopCount.text = Utilz.ShowStats(state.giftCount, true);
				else
					Utilz.ShowStatsFancy(txtTopCount, topCountOld, state.giftCount, true);
				topCountOld = state.giftCount;
				txtTopName.text = Utilz.Truncate(state.giftNickname, 7, true);
				if (Utilz.IsValidUrl(state.giftAvatarUrl)) {
					STATE.coroutinator.mono.StartCoroutine(
						LoadPhoto(state.giftAvatarUrl, (Texture tex) => {
							rawTopAvatar.texture = tex;
							rawTopAvatar.gameObject.SetActive(true);
						})
					);
				} else {
					rawTopAvatar.gameObject.SetActive(false);
				}

				// Hidden first so an empty or unknown league id leaves no old badge visible.
				rawTopLeague.gameObject.SetActive(false);
				var leagueId = state.giftLeague;
				if (!String.IsNullOrEmpty(leagueId)) {
					if (leaguesMap.ContainsKey(leagueId)) {
						rawTopLeague.gameObject.SetActive(true);
						rawTopLeague.texture = leaguesMap[leagueId];
						rawTopLeague.SetNativeSize();
					} else {
						Debug.Log("No such League - '" + leagueId + "'");
					}
				}
			} else {
				txtTopName.text = string.Empty;
				txtTopCount.text = "-";
				rawTopAvatar.gameObject.SetActive(false);
				rawTopLeague.gameObject.SetActive(false);
			}
		}

		private IEnumerator LoadPhoto(string url, Action<Texture> callback)
		{
			WWW www = new WWW(url);
			yield return www;

			// On failure the callback is skipped, so the image keeps whatever active state it
			// already had.
			if (string.IsNullOrEmpty(www.error)) {
				callback(www.texture);
			} else {
				Debug.LogWarning("Broadcaster panel Can't Load (" + url + ") - " + www.error);
			}
			www.Dispose();
		}
	}
}
