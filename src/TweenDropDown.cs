using DG.Tweening;
using UnityEngine;

/// <summary>
/// A drop-down menu that unfolds from its top edge: Show activates the content and grows its
/// height from 0 while fading it in; Hide folds it back and deactivates it at the end. isVisible
/// starts false, so the content should start inactive.
/// </summary>
public class TweenDropDown : MonoBehaviour
{
	/// <summary>
	/// The part that drops down; this object when not set.
	/// </summary>
	public Transform content;
	public CanvasGroup cg;
	public float duration = .25f;
	public Ease easeShow = Ease.OutCubic;
	public Ease easeHide = Ease.InCubic;

	private Tween tween;

	public bool isVisible
	{
		get;
		private set;
	}

	private Transform Content
	{
		get { return content != null ? content : transform; }
	}

	public void Show()
	{
		if (isVisible)
			return;

		isVisible = true;
		Stop();

		var target = Content;
		target.gameObject.SetActive(true);
		target.localScale = new Vector3(1, 0, 1);
		if (cg)
			cg.alpha = 0;

		var sequence = DOTween.Sequence().Append(target.DOScaleY(1, duration).SetEase(easeShow));
		if (cg)
			sequence.Join(cg.DOFade(1, duration));

		tween = sequence;
	}

	public void Hide()
	{
		Hide(false);
	}

	/// <summary>
	/// immediately skips the fold animation. Hiding a hidden menu does nothing, except that an
	/// immediate hide still makes sure the content is folded and inactive.
	/// </summary>
	public void Hide(bool immediately)
	{
		if (!isVisible && !immediately)
			return;

		isVisible = false;
		Stop();

		var target = Content;
		if (immediately)
		{
			target.localScale = new Vector3(1, 0, 1);
			if (cg)
				cg.alpha = 0;
			target.gameObject.SetActive(false);
			return;
		}

		var sequence = DOTween.Sequence().Append(target.DOScaleY(0, duration).SetEase(easeHide));
		if (cg)
			sequence.Join(cg.DOFade(0, duration));

		sequence.OnComplete(() =>
		{
			tween = null;
			target.gameObject.SetActive(false);
		});
		tween = sequence;
	}

	private void Stop()
	{
		if (tween != null)
		{
			tween.Kill();
			tween = null;
		}
	}
}
