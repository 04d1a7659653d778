/*
 * Animates a popup panel in and out with DOTween. Show fades the background image toward
 * bgFadeColor, fades the canvas group in and scales content from zero to one, then raises OnShow.
 * Hide reverses this and runs a callback once the shrink ends. IsVisible guards both directions,
 * so Show on a visible popup returns null and Hide on a hidden one runs its callback at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class TweenPopup : MonoBehaviour
{
    public AnimationCurve fadeInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve fadeOutCurve = AnimationCurve.EaseInOut(1, 1, 0, 0);
    public AnimationCurve bgFadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float duration = .5f;
    public float bgFadeDuration = .35f;
    public Color bgFadeColor;

    public Image imgBgFade;
    public Transform content;
    public CanvasGroup cg;

    public bool IsVisible
    {
        get;
        private set;
    }

    public UnityEvent OnShow;
    public UnityEvent OnHide;
    public UnityEvent OnHideBefore;

    private void Awake()
    {
        // IsVisible is still false here, so content always starts collapsed to zero width and
        // height.
        if (content)
            content.localScale = IsVisible ? Vector3.one : new Vector3(0, 0, 1);

        IsVisible = false;
    }

    public Sequence Show()
    {
        if (IsVisible)
            return null;

        IsVisible = true;
        // The background fade restarts only when the color differs from the target, snapping to
        // transparent first.
        if (imgBgFade && imgBgFade.color != bgFadeColor)
        {
            imgBgFade.color = new Color(0, 0, 0, 0);
            imgBgFade.DOColor(bgFadeColor, bgFadeDuration);
        }

        // Canvas alpha eases with bgFadeCurve, not fadeInCurve.
        if (cg)
            DOTween.To(() => cg.alpha, x => cg.alpha = x, 1, duration).SetEase(bgFadeCurve);

        if (content)
            content.localScale = Vector3.zero;

        // The sequence targets content so that DOTween.Kill(content) in Hide and HideImmediately
        // can stop it.
        if (content)
            return DOTween
                .Sequence()
                .SetTarget(content)
                .Append(content.DOScale(Vector3.one, duration).SetEase(fadeInCurve))
                .OnComplete(() =>
                {
                    if (OnShow != null)
                        OnShow.Invoke();
                });

        // Without content, OnShow fires synchronously and an empty sequence is returned.
        if (OnShow != null)
            OnShow.Invoke();

        return DOTween.Sequence();
    }

    /// <summary>
    /// Stops content tweens and collapses content at once; background color and canvas alpha are
    /// left as they are.
    /// </summary>
    public void HideImmediately()
    {
        IsVisible = false;
        DOTween.Kill(content);
        content.localScale = Vector3.zero;
    }

    public void Hide()
    {
        Hide(() => { if (OnHide != null) OnHide.Invoke(); });
    }

    public void Hide(Action onHide)
    {
        if (!IsVisible)
        {
            if (onHide != null)
                onHide();

            return;
        }

        IsVisible = false;

        if (imgBgFade)
            imgBgFade.DOColor(new Color(0, 0, 0, 0), bgFadeDuration);

        // OnHideBefore fires as the hide starts, before the shrink completes.
        if (OnHideBefore != null)
            OnHideBefore.Invoke();

        if (cg)
            DOTween.To(() => cg.alpha, x => cg.alpha = x, 0, duration).SetEase(Ease.InOutCirc);

        if (content)
        {
            // A show still growing the content stops here, so it cannot scale it back up.
            DOTween.Kill(content);
            // Resetting to full scale makes the fixed 0.3 s shrink always start from one, even if
            // a grow was cut short.
            content.localScale = Vector3.one;
            DOTween.Sequence()
                .Append(content.DOScale(Vector3.zero, .3f).SetEase(fadeOutCurve))
                .OnComplete(() =>
                {
                    if (onHide != null)
                        onHide();
                });
        }
        else
            if (onHide != null)
            onHide();
    }
}
