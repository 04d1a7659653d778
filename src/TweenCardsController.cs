/*
 * Animates card views with DOTween. It deals four cards with staggered delays, and it collects
 * every appeared card first to the deck position and then on to the end position.
 */
using UnityEngine;
using DG.Tweening;

public class TweenCardsController : MonoBehaviour {

    public TweenCard[] cards;

    public RectTransform deckPos;
    public RectTransform endPos;

    public float collectDuration = 2;

	public void DealFourCards() {
		// Indices 0, 1, 3 and 4 are used, so cards needs at least five entries. The delays step 0,
		// 0.1, 0.2 and 0.3 seconds.
		cards[0].Appear(0);
		cards[1].Appear(0.1f);
		cards[3].Appear(0.2f);
		cards[4].Appear(0.3f);
	}

	public void CollectCardsToDeck(TweenCard[] cards) {
		// Each leg lasts a third of collectDuration. With the default of 2 that is about 0.67
		// seconds, and the first leg also waits that long before starting.
		float halfDuration = collectDuration / 3;

		Sequence startSeq = DOTween.Sequence().SetDelay(halfDuration);
		Sequence endSeq = DOTween.Sequence();
		float delay = 0;
		foreach (var card in cards) {
			// Only cards that have appeared are made translucent and moved.
			if (card.isAppeared) {
				card.Translucent(true);
				startSeq.Insert(
					0,
					card.GetComponent<RectTransform>().DOLocalMove(deckPos.localPosition, halfDuration)
				).SetEase(Ease.InOutCubic);
				// The moves to the end position are staggered 0, 0.05, 0.10 seconds and so on, in
				// array order.
				endSeq.Insert(
					0,
					card.GetComponent<RectTransform>().DOLocalMove(endPos.localPosition, halfDuration).SetDelay(delay)
				);
				delay = delay + 0.05f;
			}
		}

		// Appending the two sequences makes the end moves start only after every deck move has
		// finished.
		DOTween.Sequence().Append(startSeq).Append(endSeq);
    }
}
