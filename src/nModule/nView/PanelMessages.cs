/*
 * Shows one status message at a time by activating only the _messages items whose Type matches.
 * During betting a coroutine counts timerSeconds down as mm:ss, and afterwards it switches to
 * WAIT_FOR_CARD if the room lets the player play.
 */
namespace nModule.nView
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class PanelMessages : MonoBehaviour
	{
		public MessageItemModel[] _messages;
		public Text _betTimeMessageTxt;
		public GameObject animNewRound;
		public UnityEngine.Color colorTimer;
		public UnityEngine.Color colorTimerBlink;
		private float timerSeconds;

		public MessageItemModel.Types lastMsg;


		public void Show()
		{
			gameObject.SetActive(true);
		}
		public void Hide()
		{
			gameObject.SetActive(false);
			foreach (var message in _messages) message.Item.SetActive(false);
		}


		public void ShowMessage(MessageItemModel.Types messageType)
		{
			lastMsg = messageType;
			foreach (var message in _messages) message.Item.SetActive(message.Type == messageType);
		}

		public void ShowBetTimerMessage(int betTime)
		{
			timerSeconds = betTime;
			ShowMessage(MessageItemModel.Types.BET_TIME);
			// Runs on the shared coroutine host, so hiding this panel doesn't stop the countdown.
			Game.STATE.coroutinator.mono.StartCoroutine(TextTimerUpdate());
			animNewRound.SetActive(true);
			Game.STATE.sound.play.SetByForce("new_round");
		}

		private IEnumerator TextTimerUpdate()
		{
			while (timerSeconds > 0f) {
				// Example: 75.4 s shows 01:15. Under 4 whole seconds, with no minutes left, the
				// blink colour is used.
				int min = Mathf.FloorToInt(timerSeconds / 60);
				int sec = Mathf.FloorToInt(timerSeconds % 60);
				if (min == 0 && sec < 4)
					_betTimeMessageTxt.color = colorTimerBlink;
				else
					_betTimeMessageTxt.color = colorTimer;
				_betTimeMessageTxt.text = $"{min:00}:{sec:00}";
				// Each frame subtracts the frame time, so the loop ends on the first frame the
				// remaining time drops to zero or below.
				timerSeconds -= Time.deltaTime;
				yield return null;
			}
			if (Game.Stats.RoomBaccarat != null && Game.Stats.RoomBaccarat.IsPlayerCanPlay) {
				ShowMessage(MessageItemModel.Types.WAIT_FOR_CARD);
			}
		}
	}
}
