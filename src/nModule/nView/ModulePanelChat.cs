/*
 * Shows one chat panel, which keeps a scrolling history of message rows and an input field.
 * OnEnable assigns this panel's handlers to the shared ChatApi. Each handler turns its payload
 * (text message, tip, bet, purchase or gift) into a ChatMessageData, and AddItem creates a row
 * prefab under the container. The rows are kept in a queue capped at 100. Outgoing text comes from
 * the input field's end-edit or from a smiley pick, and is sent as a socket request. OnDisable
 * unassigns the message handlers and destroys the rows.
 */
using nState;
using static nState.State;
using static nState.State.View.Panel;
using System.Collections.Generic;
using nModule.nBackend;
using static nModule.nBackend.Payload;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace nModule.nView
{
	/// <summary>
	/// The variant picks which chat state this instance is bound to.
	/// </summary>
	public class ModulePanelChat : ModuleVisible<Chat>
	{
		public Transform container;
		public GameObject prefabItem;
		[Space]
		public Sprite[] vipBgs;
		public Sprite[] vipCrowns;
		public Texture2D[] smiles;
		public Texture2D[] leagues;
		[Space]
		public Button btnBg;
		public Button btnShowChat;
		public Button btnHideChat;
		public GameObject fader;//Особый режим чата: когда свернута история и отображается только поле ввода
		[Header("Controll")]
		public GameObject chatControls;
		public InputField inMessage;
		public Button btnSmile;
		[Header("Smiles")]
		public GameObject chatSmiles;
		public TweenDropDown tweenDropdownSmilies;

		/// <summary>
		/// Static, so the welcome is shown at most once across all chat panels and across repeated
		/// enables.
		/// </summary>
		static bool didShowWelcome = false;
		/// <summary>
		/// Rows are kept oldest first, so Dequeue returns the row to remove when the cap is
		/// reached.
		/// </summary>
		private Queue<ModulePanelChatItem> items;
		/// <summary>
		/// Smiley textures keyed by texture name, for example "Smile3".
		/// </summary>
		private Dictionary<string, Texture2D> smileSprites;
		private Dictionary<string, Texture2D> leaguesSprites;

		/// <summary>
		/// Each variant binds to its own state: "autodeal", "private" and "tutorial" have their own
		/// chat state, and any other value uses the default chat.
		/// </summary>
		protected override void OnRegister()
		{
			switch (variant)
			{
				case "autodeal":
					BindState(STATE.VIEW.PANEL.chatAutodeal);
					break;
				case "private":
					BindState(STATE.VIEW.PANEL.chatPrivate);
					break;
			    case "tutorial":
			        BindState(STATE.VIEW.PANEL.chatTutorial);
			        break;
                default:
					BindState(STATE.VIEW.PANEL.chat);
					break;
			}

			Ready(false);
		}

		void Awake()
		{
			//Добавим слушатели кнопок
			btnBg.onClick.AddListener(delegate
			{
				if (tweenDropdownSmilies.isVisible) tweenDropdownSmilies.Hide();
			});
			btnShowChat.onClick.AddListener(delegate
			{
				ChatVisible(true);
			});
			btnHideChat.onClick.AddListener(delegate
			{
				ChatVisible(false);
			});
			btnSmile.onClick.AddListener(delegate
			{
				if (tweenDropdownSmilies.isVisible) tweenDropdownSmilies.Hide();
				else tweenDropdownSmilies.Show();
			});
			// Outgoing messages are limited to 128 characters.
			inMessage.characterLimit = 128;
			inMessage.keyboardType = TouchScreenKeyboardType.Default;
			inMessage.onEndEdit.AddListener(ChatEndEditCallback);

			items = new Queue<ModulePanelChatItem>();

			//Загружаем кэш смайлов
			smileSprites = new Dictionary<string, Texture2D>();
			// Dictionary.Add throws on a duplicate key, so every smiley and league texture needs a
			// distinct name.
			foreach (var sprite in smiles) smileSprites.Add(sprite.name, sprite);

			//Загружаем кэш лиг
			leaguesSprites = new Dictionary<string, Texture2D>();
			foreach (var league in leagues) leaguesSprites.Add(league.name, league);
		}

		void OnEnable()
		{
			//Добавим слушатели сообщений
			ChatApi chatApi = STATE.VIEW.PANEL.chatApi;
			// The handlers are assigned rather than added, so only the panel enabled most recently
			// receives messages.
			chatApi.actionShowMessage = ShowMessage;
			chatApi.actionShowHugeBuy = ShowPurchase;
			chatApi.actionShowSendTip = ShowSendTip;
			chatApi.actionShowRecvTip = ShowRecvTip;
			chatApi.actionShowBet = ShowBet;
            chatApi.actionShowGift = ShowGift;
			chatApi.actionWelcomeMessage = ShowWelcomeMessage;

			// The panel always starts with an empty history, with the chat expanded.
			Utilz.ClearContainer(container);
			ChatVisible(true);
		}

		private void ShowWelcomeMessage()
		{
			if(didShowWelcome) return;
			// In a private room no welcome is shown, but the flag is still set, so it is not tried
			// again.
			if (STATE.VIEW.showRoom.val != Room.Private)
			{
				string welcomeText = STATE.localization.actionGetText("TxtWelcomeDear") + " " +
					STATE.CONT.profile.person.Name + "!\n" +
					STATE.localization.actionGetText("TxtWelcomeMsg");
				// The empty sender id makes ShowMessage treat the welcome as a system message.
				ShowMessage(new ChatMessage() { from = new ChatPerson() { id = string.Empty }, text = welcomeText }, string.Empty);
			}
			didShowWelcome = true;
		}

		void OnDisable()
		{
			//Аннулируем слушатели сообщений
			ChatApi chatApi = STATE.VIEW.PANEL.chatApi;
			chatApi.actionShowMessage = null;
			chatApi.actionShowHugeBuy = null;
			chatApi.actionShowSendTip = null;
			chatApi.actionShowRecvTip = null;
			chatApi.actionShowBet = null;
		    chatApi.actionShowGift = null;

            Utilz.ClearContainer(container);
			// The queue is emptied together with the container, so it never refers to destroyed
			// rows.
			items.Clear();
		}

		#region ChatControll
		/// <summary>
		/// Обработчик включения/выключения состояния видимости чата
		/// </summary>
		public void ChatVisible(bool value)
		{
			//Container
			container.gameObject.SetActive(value);

			//Background
			btnBg.gameObject.SetActive(value);
			fader.gameObject.SetActive(value);

			//Controll
			chatControls.gameObject.SetActive(value);

			//Buttons
			btnShowChat.gameObject.SetActive(!value);
			btnHideChat.gameObject.SetActive(value);

			//Hide smiles dropdown menu
			tweenDropdownSmilies.Hide(true);
		}

		/// <summary>
		/// Обработчик сообщения на добавление сообщения в историю
		/// </summary>
		void ShowMessage(ChatMessage data, string playerID)
		{
			ChatMessageData msgData = new ChatMessageData();
			// Any sender with an empty or null id counts as a system message.
			msgData.isSystem = string.IsNullOrEmpty(data.from.id);
			if (msgData.isSystem)
			{
				var txt = STATE.localization.actionGetText;

				// Only these keys are replaced by their localized text. Any other system text is
				// shown as it arrives.
				switch (data.text)
				{
					case "TxtChatSilenceInfo":
					case "TxtChatSilenceMessage":
					case "TxtMessageRateExceeded":
						data.text = txt(data.text);
						break;
				}

			    // The text carries a value after a comma. For example, "TxtChatSilenceMessageAll,
			    // 5" splits to " 5", is trimmed to "5", and is put into the localized format.
			    if (data.text.Contains("TxtChatSilenceMessageAll"))
			    {
			        var msgAll = txt("TxtChatSilenceMessageAll");
                    var p = data.text.Split(',')[1].Trim();
			        data.text = string.Format(msgAll, p);
			    }
                msgData.msg = data.text;
			}
			else
			{
				msgData.playerID = playerID;
				msgData.nickname = data.from.nickname.Truncate(16);
				// The row is marked as the local player's when the sender id equals the
				// connection's profile id.
				msgData.isPlayer = STATE.connection.profileId == playerID;

				// A message starting with "[" is read as a smiley id up to "]". For "[3]" the key
				// is "Smile3". An empty text, or one with no "]", is shown as it is.
				if (data.text.Length > 0 && data.text[0] == '[' && data.text.IndexOf(']') > 0)
				{
					string smileID = "Smile" + data.text.Substring(1, data.text.IndexOf(']') - 1);
					// An id with no matching texture falls back to the raw text and logs a
					// warning.
					if (smileSprites.ContainsKey(smileID))
					{
						msgData.isIcon = true;
						msgData.imgIcon = smileSprites[smileID];
					}
					else
					{
						msgData.msg = data.text;
						Debug.LogWarning("Maybe Missig SMILE - '" + smileID + "'");
					}
				}
				else
				{
					msgData.msg = data.text;
				}

				// A league image is attached only when the id maps to a loaded texture.
				if (!string.IsNullOrEmpty(data.from.leagueId) && leaguesSprites.ContainsKey(data.from.leagueId))
				{
					msgData.imgLeague = leaguesSprites[data.from.leagueId];
				}
			}

			AddItem(msgData);
		}

		/// <summary>
		/// Обработчик сообщения на добавление сообщения о переводе
		/// </summary>
		void ShowSendTip(int chips, string id, string toNickname)
		{
			// A tip the player sends carries the player's own league.
			ShowTip(chips, id, toNickname, STATE.CONT.profile.league.Id, true);
		}

		/// <summary>
		/// Обработчик сообщения на добавление сообщения о переводе
		/// </summary>
		void ShowRecvTip(int chips, string id, string fromNickname, string fromLeague)
		{
			ShowTip(chips, id, fromNickname, fromLeague, false);
		}

		/// <summary>
		/// Обработчик сообщения на добавление сообщения о переводе
		/// </summary>
		void ShowTip(int chips, string id, string nickname, string leagueID, bool isSend)
		{
			ChatMessageData msgData = new ChatMessageData();
			// A sent tip leaves playerID null. A received tip stores the sender id.
			msgData.playerID = isSend ? null : id;
			// Sender and receiver swap with the direction. When sending, the row shows the own
			// name (8 characters) and the other player as receiver (14 characters). When
			// receiving, it is the other way round.
			msgData.nickname = (isSend ? STATE.CONT.profile.person.Name : nickname).Truncate(8);
			// isPlayer stays false, so the row skips the player color and opens with the tip
			// color.
			msgData.isPlayer = false;
			msgData.isIcon = true;
			msgData.isTip = true;
			msgData.tipReceiver = (isSend ? nickname : STATE.CONT.profile.person.Name).Truncate(14);
			msgData.giftsCount = chips;

			if (!string.IsNullOrEmpty(leagueID) && leaguesSprites.ContainsKey(leagueID))
			{
				msgData.imgLeague = leaguesSprites[leagueID];
			}

			AddItem(msgData);
		}

		/// <summary>
		/// Обработчик на ставку A/B
		/// </summary>
		private void ShowBet(ChatMessageData.Bet betData)
		{
			// Own bets show the own name and league. Any other bet shows the partner's.
			bool isPlayer = STATE.connection.profileId == betData.playerID;
			ChatMessageData msgData = new ChatMessageData();
			msgData.playerID = isPlayer ? null : betData.playerID;
			msgData.nickname = (isPlayer ? STATE.CONT.profile.person.Name : STATE.VIEW.PANEL.partner.nickname).Truncate(8);
			msgData.isPlayer = isPlayer;
			msgData.isIcon = true;
			msgData.bet = betData;

			string leagueId = isPlayer ? STATE.CONT.profile.league.Id : STATE.VIEW.PANEL.partner.leagueId;
			if (!string.IsNullOrEmpty(leagueId) && leaguesSprites.ContainsKey(leagueId)) {
				msgData.imgLeague = leaguesSprites[leagueId];
			}

			AddItem(msgData);
		}

		/// <summary>
		/// Обработчик на покупку фишек/алмазов
		/// </summary>
		private void ShowPurchase(ChatMessageData.Purchase p)
		{
			ChatMessageData msgData = new ChatMessageData();

			msgData.playerID = p.playerId;
			msgData.nickname = p.playerNickname.Truncate(8);
			msgData.isPlayer = false;
			msgData.isIcon = true;
			msgData.isHuge = p.isHuge;
			msgData.isMiddle = p.isMiddle;
			// Chips take priority when positive. For example, chips 0 and diamonds 50 give
			// "diamonds" with a count of 50.
			msgData.giftID = p.chips > 0 ? "chips" : "diamonds";
			msgData.giftsCount = p.chips > 0 ? p.chips : p.diamonds;

			if (!string.IsNullOrEmpty(p.playerLeagueId) && leaguesSprites.ContainsKey(p.playerLeagueId)) {
				msgData.imgLeague = leaguesSprites[p.playerLeagueId];
			}

			AddItem(msgData);
		}
        
		/// <summary>
		/// Обработчик на подаренный подарок
		/// </summary>
		private void ShowGift(PlayerGift data)
		{
			ChatMessageData msgData = new ChatMessageData();

			msgData.playerID = data.player.id;
			// The nickname is cut to 16 characters here, against 8 for tips, bets and purchases.
			msgData.nickname = data.player.nickname.Truncate(16);
			msgData.isPlayer = STATE.connection.profileId == data.player.id;
			msgData.isIcon = true;
			msgData.isGift = true;
			msgData.giftID = data.gift.id;
			msgData.giftsCount = data.gift.count;

			if (!string.IsNullOrEmpty(data.player.leagueId) && leaguesSprites.ContainsKey(data.player.leagueId))
			{
				msgData.imgLeague = leaguesSprites[data.player.leagueId];
			}

			AddItem(msgData);
		}
        
		/// <summary>
		/// Добавление нового элемента в историю
		/// </summary>
		void AddItem(ChatMessageData data)
		{
			//Добавляем новое сообщение
			if (items.Count > 99) GameObject.Destroy(items.Dequeue().gameObject);
			// When 100 rows are already held, the oldest is destroyed first, so the history never
			// exceeds 100 rows.
			ModulePanelChatItem chatItem = GameObject.Instantiate(prefabItem).GetComponent<ModulePanelChatItem>();

			// Passing false keeps the prefab's local layout values instead of its world position.
			chatItem.transform.SetParent(container, false);
			items.Enqueue(chatItem);

			chatItem.SetData(data);
		}
		#endregion

		public void PutSmileAndSend(string smileID)
		{
			tweenDropdownSmilies.Hide();
			// Wrapping the id in brackets gives the form ShowMessage parses. For example, "3" is
			// sent as "[3]" and shown through the key "Smile3".
			inMessage.text = "[" + smileID + "]";
			SendMessage();
		}

		void ChatEndEditCallback(string value)
		{
			inMessage.text = value;
			SendMessage();
		}

		void SendMessage()
		{
			tweenDropdownSmilies.Hide();
			// Empty input sends nothing. After a send the field is cleared, which also stops the
			// same text going out twice.
			if (inMessage.text.Length > 0)
			{
				string text = inMessage.text;
				if (!string.IsNullOrEmpty(text))
				{
					new SocketRequestChatSendMessage(text).Send();
				}
				inMessage.text = string.Empty;
			}
		}
	}
}
