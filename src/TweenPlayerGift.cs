/*
 * Flies a gift icon from the anchored position it had at Awake to a target's on-screen position,
 * then runs an optional callback and deactivates. Show starts the flight coroutine, Hide stops all
 * coroutines and fades the icon out over half a second, and ResetPos stops everything and snaps
 * back. The isHidden flag lets Hide start its fade once until the next Show. The target is
 * projected again every frame, so a moving target is followed, and a missing one makes
 * WorldToAnchoredPos call Hide.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TweenPlayerGift : MonoBehaviour
{
    public RectTransform transform;
    public Animator animator;
    public ParticleEnableAll particleEnabler;
    public float jumpPower = 1f;
    public int numJumps = 1;
    public float duration = 1f;

    public GameObject gift;
    public RawImage imgGift;
    public RawImage imgShine;

    private Vector3 startPos;
    private bool isHidden;

    private void Awake()
    {
        startPos = transform.anchoredPosition;
        this.gameObject.SetActive(false);
    }

    public void Show(Transform target, Action onCompleted = null)
    {
        isHidden = false;
        // A hide fade may have left the icon transparent.
        this.imgGift.color = new Color(1, 1, 1, 1);
        this.gameObject.SetActive(true);
        StartCoroutine(CR_MoveTo(target, duration, onCompleted));
    }

    public void Hide()
    {
        // Guards against restarting the fade while one is running. Show clears the flag for the
        // next flight.
        if (isHidden == true)
        {
            return;
        }
        
        isHidden = true;
        StopAllCoroutines();
        // StartCoroutine fails on an inactive object, so an icon that is already inactive only
        // records the flag.
        if (this.gameObject.activeSelf == true)
        {
            StartCoroutine(CR_Hide(.5f));
        }
    }
    
    /// <summary>
    /// Fades alpha linearly from 1 to 0; with duration 0.5, alpha is about 0.5 after 0.25 s.
    /// Deactivating at the end leaves the icon transparent until Show restores it.
    /// </summary>
    private IEnumerator CR_Hide(float duration)
    {
        float time = 0;
        while (time < duration)
        {
            float t = time / duration;
            
            this.imgGift.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, t));
            
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        this.gameObject.SetActive(false);
    }
    
    private IEnumerator CR_MoveTo(Transform target, float duration, Action onCompleted = null)
    {
        float time = 0;

        // startPos is the anchored position read in Awake.
        transform.anchoredPosition = startPos;
        animator.Play("AnimGift_02", 0, 0);
        yield return new WaitForEndOfFrame();
        // The end-of-frame yield lets Play take effect before the clip on layer 0 is read; the
        // flight then waits half that clip's length.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length / 2);

        while (time < duration)
        {
            float t = time / duration;
            // Squaring makes the start slow: halfway through the time, t is 0.25.
            t *= t; //Simple easing function.
            
            Vector2 endPos = UpdatePos(target, transform, Vector2.zero); //Extracted target and final offset.
            // -cos(πt) runs from -1 to 1, so the target's y is mirrored at first, passes 0 at t =
            // 0.5 and is fully reached at the end.
            endPos.y *= -Mathf.Cos(Mathf.PI * t); //Making gradual jump.

            transform.anchoredPosition = Vector2.Lerp(startPos, endPos, t); //Simple linear interpolation.

            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (onCompleted != null)
        {
            onCompleted();
        }
        
        this.gameObject.SetActive(false);
    }

    public void SetIcon(Texture icon)
    {
        if (icon == null)
        {
            return;
        }
        
        imgGift.texture = icon;
        imgGift.SetNativeSize();
        imgShine.texture = icon;
        imgShine.SetNativeSize();
    }

    private Vector2 UpdatePos(Transform from, RectTransform to, Vector2 offset)
    {
        return WorldToAnchoredPos(from, to, offset);
    }

    public Vector2 WorldToAnchoredPos(Transform from, RectTransform to, Vector2 finalOffset)
    {
        if (from == null || to == null)
        {
            this.Hide();
            return Vector2.zero;
        }
        
        Vector2 temp;
        Vector2 viewportPosition = RectTransformUtility.WorldToScreenPoint(null, from.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(to, viewportPosition, null, out temp);
        // The local point is relative to this rect, so adding its anchored position gives the
        // anchored position that lands on the target.
        return to.anchoredPosition + temp + finalOffset;
    }

    public void ResetPos()
    {
        this.StopAllCoroutines();
        this.transform.anchoredPosition = this.startPos;
        this.gameObject.SetActive(false);
    }
}
