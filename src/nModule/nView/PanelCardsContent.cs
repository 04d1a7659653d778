/*
 * Controls the six card slots of a hand. Indices 0 to 2 are the player's cards and 3 to 5 the
 * banker's, as UpdateHands maps them. Faces are looked up by texture name in cardViews. Cards are
 * dealt, revealed as the hand state grows, the losing side is dimmed, and at the end cards are
 * swept to the deck and on to endPos.
 */
namespace nModule.nView
{
	using System.Collections.Generic;
	using DG.Tweening;
	using UnityEngine;

	public class PanelCardsContent : MonoBehaviour
	{
		public TweenCard[] cards;
		public Texture2D[] cardFaces;

		[Header("Tween")]
		public RectTransform deckPos;
		public RectTransform endPos;

		private Dictionary<string, Texture2D> cardViews;
		public float collectDuration = 2f;


		private void Awake()
		{
			cardViews = new Dictionary<string, Texture2D>();
			// Add throws if two face textures share a name.
			foreach (var faceTex in cardFaces)	cardViews.Add(faceTex.name, faceTex);
		}

		public void Show()
		{
			ResetHands();
			gameObject.SetActive(true);
		}
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void ResetHands()
		{
			foreach (var card in cards)	card.Reset();
		}


		public void DealFourCards()
		{
			cards[0].Appear(0.0f);
			cards[1].Appear(0.1f);
			// Slots 2 and 5 are left for possible third cards, which appear later in UpdateHands.
			cards[3].Appear(0.2f);
			cards[4].Appear(0.3f);
		}
		/// <summary>
		/// Can be called again as cards arrive, because Reveal ignores slots already revealed. A
		/// card name missing from cardViews throws KeyNotFoundException.
		/// </summary>
		public void UpdateHands(nBackend.Payload.HandsState hand)
		{
			if (hand.player != null && hand.player.cards != null) {
				if (hand.player.cards.Length > 0)
					cards[0].Reveal(cardViews[hand.player.cards[0]], 0.0f);
				if (hand.player.cards.Length > 1)
					cards[1].Reveal(cardViews[hand.player.cards[1]], 0.0f);
				if (hand.player.cards.Length > 2) {
					cards[2].Appear();
					// The 1 s delay holds the face back until the slide-in from Appear, which
					// takes moveDuration 1 s, has finished.
					cards[2].Reveal(cardViews[hand.player.cards[2]], 1f);
				}
			}
			if (hand.banker != null && hand.banker.cards != null) {
				if (hand.banker.cards.Length > 0)
					cards[3].Reveal(cardViews[hand.banker.cards[0]], 0.0f);
				if (hand.banker.cards.Length > 1)
					cards[4].Reveal(cardViews[hand.banker.cards[1]], 0.0f);
				if (hand.banker.cards.Length > 2) {
					cards[5].Appear();
					cards[5].Reveal(cardViews[hand.banker.cards[2]], 1f);
				}
			}
		}
		public void SetWinHand(nStats.BetType betType)
		{
			// Only the losing side is dimmed. Any other bet type leaves every card opaque.
			switch (betType) {
				case nStats.BetType.WIN_PLAYER:
					cards[3].Translucent(false);
					cards[4].Translucent(false);
					cards[5].Translucent(false);
					break;
				case nStats.BetType.WIN_BANKER:
					cards[0].Translucent(false);
					cards[1].Translucent(false);
					cards[2].Translucent(false);
					break;
			}
		}



		public void CollectCardsToDeck()
		{
			// With the default 2 s each phase is about 0.67 s. After a delay of one phase, all
			// appeared cards move to deckPos together. Then each moves on to endPos, with 0.05 s
			// more delay per card: 0, 0.05, 0.1.
			float durPart = collectDuration / 3f;
			Sequence seqSecondPhase = DOTween.Sequence().SetDelay(durPart);
			Sequence seqThirdPhase = DOTween.Sequence();
			
			float delayPartExtra = 0f;
			foreach (var card in cards) {
				if (!card.isAppeared) continue;
				// Restores full alpha on dimmed losing cards before they are collected.
				card.Translucent(true);
				seqSecondPhase.Insert(0, card.GetComponent<RectTransform>().DOLocalMove(deckPos.localPosition, durPart)).SetEase(Ease.InQuart);
				seqThirdPhase.Insert(0, card.GetComponent<RectTransform>().DOLocalMove(endPos.localPosition, durPart).SetDelay(delayPartExtra));
				delayPartExtra += 0.05f;
			}
			DOTween.Sequence().Append(seqSecondPhase).Append(seqThirdPhase);
		}
	}
}
