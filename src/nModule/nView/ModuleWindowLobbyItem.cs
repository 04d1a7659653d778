using System.Collections;
using System.Collections.Generic;
using nModule.nBackend;
using Server.Generated.Payload;
using UnityEngine;
using UnityEngine.UI;
using BaccaratRoom = nModule.nBackend.Payload.BaccaratRoom;
using RoomTypes = nModule.nBackend.Payload.RoomTypes;

namespace nModule.nView
{
	/// <summary>
	/// One room tile of the lobby list (a ScrollPool item, so it is reused for other rooms). The
	/// lobby builds four kinds of entry: public dealer rooms (and the autodealer), Lucky Starz
	/// raffle rooms, private rooms (dealerId "private", the private room number as the name) and the
	/// tutorial room (dealerId "tutorial"). A click enters the room: public and raffle rooms ask the
	/// server, a private room opens the password dialog, the tutorial room starts the tutorial room
	/// step.
	/// </summary>
	public class ModuleWindowLobbyItem : MonoBehaviour
	{
		const string DEALER_PRIVATE = "private";
		const string DEALER_TUTORIAL = "tutorial";

		public Button btnEnter;
		public Text txtDealerName;
		/// <summary>
		/// The dealer's description in the current language.
		/// </summary>
		public Text txtDescription;
		/// <summary>
		/// When an inactive room opens, e.g. "From 18:00".
		/// </summary>
		public Text txtSchedule;
		/// <summary>
		/// Bet range of the player's league, e.g. "100 - 10,000".
		/// </summary>
		public Text txtBetLimits;
		/// <summary>
		/// Diamond reward of the tutorial; the lobby fills it on the tutorial tile.
		/// </summary>
		public Text txtTutorialPrize;
		public RawImage rawDealer;
		public RawImage[] rawFans;

		[Space]
		public GameObject markLive;
		public GameObject markPrivate;
		public GameObject markRaffle;
		public GameObject markTutorial;

		/// <summary>
		/// Dealer photos by URL, shared by all tiles.
		/// </summary>
		static readonly Dictionary<string, Texture> dealerPhotos = new Dictionary<string, Texture>();

		BaccaratRoom room;
		bool clickHooked;

		nState.State STATE
		{
			get { return Game.STATE; }
		}

		bool IsTutorial
		{
			get { return room != null && room.dealer != null && room.dealer.dealerId == DEALER_TUTORIAL; }
		}

		bool IsPrivate
		{
			get { return room != null && room.dealer != null && room.dealer.dealerId == DEALER_PRIVATE; }
		}

		bool IsRaffle
		{
			get { return room != null && room.roomType == RoomTypes.LuckyStarz; }
		}

		/// <summary>
		/// A null room (the lobby adds one when no autodealer room came) gives an empty tile that
		/// cannot be clicked.
		/// </summary>
		public void SetData(BaccaratRoom room)
		{
			this.room = room;

			if (!clickHooked)
			{
				clickHooked = true;
				btnEnter.onClick.AddListener(OnClick);
			}

			var hasRoom = room != null && room.dealer != null;

			txtDealerName.text = hasRoom && !IsPrivate ? room.dealer.name : string.Empty;
			btnEnter.interactable = hasRoom && (room.isActive || IsTutorial);

			SetActive(markLive, hasRoom && room.isActive && !IsPrivate && !IsTutorial);
			SetActive(markPrivate, IsPrivate);
			SetActive(markRaffle, IsRaffle);
			SetActive(markTutorial, IsTutorial);
			SetActive(txtTutorialPrize, IsTutorial);
			SetActive(txtBetLimits, hasRoom && !IsTutorial);

			SetDealerPhoto(hasRoom ? room.dealer.thumbnailUrl : null);
			SetFans(hasRoom ? room.topFans : null);

			UpdateText();
			UpdateLeague();
		}

		/// <summary>
		/// Texts that depend on the language: description, schedule and the private room title.
		/// </summary>
		public void UpdateText()
		{
			var hasRoom = room != null && room.dealer != null;

			txtDescription.text = hasRoom ? GetDescription(room.dealer.description) : string.Empty;

			if (IsPrivate)
			{
				txtDealerName.text = GetText("TxtRoomNum") + " " + room.dealer.name;
			}

			// Inactive rooms tell when they open; startTime is a Unix timestamp.
			if (hasRoom && !room.isActive && !IsTutorial && room.startTime > 0)
			{
				var start = Utilz.UnixTimeStampToDateTime(room.startTime);
				txtSchedule.text = GetText("TxtFrom") + " " + start.ToString("HH:mm");
				SetActive(txtSchedule, true);
			}
			else
			{
				txtSchedule.text = string.Empty;
				SetActive(txtSchedule, false);
			}
		}

		/// <summary>
		/// The bet range follows the player's league.
		/// </summary>
		public void UpdateLeague()
		{
			var league = STATE.CONT.profile.league;
			txtBetLimits.text = league.MaxBet > 0
				? Utilz.SetCommas(league.MinBet) + " - " + Utilz.SetCommas(league.MaxBet)
				: string.Empty;
		}

		void OnClick()
		{
			if (room == null || room.dealer == null)
			{
				return;
			}

			STATE.sound.play.SetByForce("btn");
			// The lobby puts the list back at this offset when it is rebuilt soon after.
			STATE.VIEW.WINDOW.lobby.saveLastPosition.Trigger();

			if (IsTutorial)
			{
				// Step 4 of the tutorial enters the tutorial room.
				STATE.VIEW.DIALOG.tutorial.showStep.SetByForce(4);
			}
			else if (IsPrivate)
			{
				// The password dialog sends the enter request with this id.
				var dialog = STATE.VIEW.DIALOG.privateRoom;
				dialog.privateRoomID = room.roomId;
				dialog.ShowJoinRoom.SetByForce(room.dealer.name);
			}
			else if (room.isActive)
			{
				new SocketRequestLobbyRoomEnterAsk(room.roomId).Send();
			}
		}

		string GetDescription(Dictionary<string, string> description)
		{
			if (description == null)
			{
				return string.Empty;
			}

			string text;
			var lang = STATE.localization.lang != null ? STATE.localization.lang.val : LangCode.en;
			if (description.TryGetValue(lang.ToString(), out text) && !string.IsNullOrEmpty(text))
			{
				return text;
			}

			// Languages the server did not describe fall back to English.
			return description.TryGetValue(LangCode.en.ToString(), out text) && text != null ? text : string.Empty;
		}

		string GetText(string key)
		{
			return STATE.localization.actionGetText != null ? STATE.localization.actionGetText(key) : key;
		}

		void SetDealerPhoto(string url)
		{
			rawDealer.texture = null;
			SetActive(rawDealer, false);

			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			LoadPhoto(url, dealerPhotos, rawDealer);
		}

		/// <summary>
		/// Shows the top fans' avatars in order; slots without a fan are hidden. Avatars are kept in
		/// the lobby's fanPhotos by URL.
		/// </summary>
		void SetFans(nBackend.Payload.DealerFan[] fans)
		{
			if (rawFans == null)
			{
				return;
			}

			var cache = STATE.VIEW.WINDOW.lobby.fanPhotos;
			for (int i = 0; i < rawFans.Length; i++)
			{
				var raw = rawFans[i];
				raw.texture = null;
				SetActive(raw, false);

				if (fans != null && i < fans.Length && fans[i] != null && !string.IsNullOrEmpty(fans[i].avatarUrl) && cache != null)
				{
					LoadPhoto(fans[i].avatarUrl, cache, raw);
				}
			}
		}

		void LoadPhoto(string url, Dictionary<string, Texture> cache, RawImage target)
		{
			Texture texture;
			if (cache.TryGetValue(url, out texture) && texture != null)
			{
				target.texture = texture;
				SetActive(target, true);
				return;
			}

			// Runs on the shared coroutine host: a pooled tile may be inactive when it is filled.
			STATE.coroutinator.mono.StartCoroutine(DownloadPhoto(url, cache, target, room));
		}

		IEnumerator DownloadPhoto(string url, Dictionary<string, Texture> cache, RawImage target, BaccaratRoom forRoom)
		{
			var www = new WWW(url);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("Lobby: can't load photo '" + url + "' - " + www.error);
				yield break;
			}

			cache[url] = www.texture;

			// The pooled tile may show another room by now.
			if (room == forRoom && target != null)
			{
				target.texture = www.texture;
				SetActive(target, true);
			}
		}

		static void SetActive(Component component, bool active)
		{
			if (component != null)
			{
				component.gameObject.SetActive(active);
			}
		}

		static void SetActive(GameObject go, bool active)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
