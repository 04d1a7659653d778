/*
 * Animates one card: Appear slides it from startPos to endPos, Reveal swaps in a face texture and
 * squeezes it on X while the cover image fades out, and Translucent fades the whole view's alpha.
 * isAppeared and isRevealed make repeat calls to Appear and Reveal do nothing until Reset clears
 * them. Reset also kills the tweens on the transform, content and canvas group and restores scale,
 * cover colour, alpha and start position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class TweenCard : MonoBehaviour
{
	public RawImage rawCard;
	public RectTransform startPos;
	public RectTransform endPos;
	public AnimationCurve moveCurve;
	public AnimationCurve colorCurve;
	public RectTransform content;
	public Image imgCover;
	public CanvasGroup viewCG;

	[Space]
	public const float moveDuration = 1f;
	public const float scaleDuration = 0.5f;
	public const float colorDuration = 0.5f;
	public const float colorFadeDelay = 0.25f;

	public const float translucentValue = 0.4f;
	public const float translucentDuration = 0.5f;

	public bool isAppeared;
	public bool isRevealed;

	private Vector3 pos;
	private bool posReady;


	private void Awake()
	{
		// Caches the start position for Reset. posReady keeps a Reset that runs before Awake from
		// moving the card to the default zero vector.
		pos = startPos.localPosition;
		posReady = true;
	}


	public void Reset()
	{
		// Tweens still running would overwrite what is restored below.
		DOTween.Kill(transform);
		DOTween.Kill(content);
		DOTween.Kill(viewCG);
		isAppeared = false;
		isRevealed = false;
		content.localScale = Vector3.one;
		imgCover.color = Color.white;
		viewCG.alpha = 1.0f;
		if (posReady) transform.localPosition = pos;
	}


	public void Appear(float delay = 0.0f)
	{
		if (isAppeared) return;
		isAppeared = true;
		transform.DOLocalMove(endPos.localPosition, moveDuration).SetDelay(delay).SetEase(moveCurve);
	}

	public Sequence Reveal(Texture2D tex = null, float delay = 0.0f)
	{
		// A second call returns null instead of a sequence, so callers must allow for null.
		if (isRevealed) return null;
		isRevealed = true;
		if (tex != null) rawCard.texture = tex;
		// The two X-scale steps run one after the other, 0.5 s + 0.5 s = 1 s. The cover fade is
		// inserted at time 0 and only it gets the delay, so with delay 1 the squeeze ends at 1 s
		// and the cover clears from 1 s to 1.5 s. Targeting content lets Reset kill the whole
		// sequence.
		return DOTween.Sequence().SetTarget(content)
			.Append(content.DOScaleX(0.3f, scaleDuration))
			.Append(content.DOScaleX(1f, scaleDuration))
			.Insert(0f, imgCover.DOColor(new Color(0f, 0f, 0f, 0f), colorDuration)
				.SetDelay(delay)
				.SetEase(colorCurve));
	}

	public void Translucent(bool isReverse = false)
	{
		// Cards that never appeared stay at full alpha, so fading a whole hand skips unused slots.
		if (!isAppeared) return;
		// A fade still running stops, so only the latest one sets the alpha.
		DOTween.Kill(viewCG);
		if (isReverse) {
			// Skips the tween when the card is already opaque.
			if (viewCG.alpha != 1f)
				DOTween.To(()=> viewCG.alpha, x=> viewCG.alpha = x, 1f, translucentDuration).SetTarget(viewCG);
		} else {
			DOTween.To(()=> viewCG.alpha, x=> viewCG.alpha = x, translucentValue, translucentDuration).SetTarget(viewCG);
		}
	}
}
