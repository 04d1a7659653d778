using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using nModule;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controlls tween DailyBonus toasts
/// </summary>
public class TweenDBCollect : MonoBehaviour
{
    /// <summary>
    /// Toast animator
    /// </summary>
    public Animator animator;
    /// <summary>
    /// Content holder
    /// </summary>
    public GameObject content;
    /// <summary>
    /// Container for clones holding
    /// </summary>
    public RectTransform container;
    public RectTransform startPos;
    /// <summary>
    /// End point of chips spawning
    /// </summary>
    public RectTransform chipsEndPos;
    /// <summary>
    /// End point of diamonds spawning
    /// </summary>
    public RectTransform diamondsEndPos;
    public GameObject chipPrefab;
    public GameObject diamondPrefab;
    /// <summary>
    /// Ease of particle movement between points
    /// </summary>
    public Ease easeMove;
    /// <summary>
    /// Duration of particle for one way
    /// </summary>
    public float duration = 1.5f;
    /// <summary>
    /// Chips per wave
    /// </summary>
    public int chipsCount = 5;
    /// <summary>
    /// Diamonds per wave
    /// </summary>
    public int diamondsCount = 4;
    /// <summary>
    /// Path 1 for chips movement
    /// </summary>
    public List<RectTransform> path1;
    /// <summary>
    /// Path 2 for diamonds movement
    /// </summary>
    public List<RectTransform> path2;
    /// <summary>
    /// Callback on toast particles end tween
    /// </summary>
    public Action onTweenEnd;

    private bool isHidden = true;

    private void OnEnable()
    {
        content.SetActive(false);
    }

    /// <summary>
    /// When Daily Bonus Toast appears - animate particle movement
    /// </summary>
    public void Show()
    {
        if (isHidden) StartCoroutine(CR_Show());
    }

    private IEnumerator CR_Show()
    {
        content.SetActive(true);
        isHidden = false;
        animator.Play("Collect", 0, 0f);
        animator.SetTrigger("Play");

        yield return new WaitForEndOfFrame();

        // Read after a frame so the animator has entered the "Collect" state; throws if layer 0
        // has no clip playing.
        float animDelay = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        // Waits half the clip length before spawning, e.g. a 2s clip gives a 1s delay.
        animDelay = animDelay - animDelay / 2;

        yield return new WaitForSeconds(animDelay);

        RectTransform[] diamonds = new RectTransform[diamondsCount];
        float delayTime = 0;
        float delayBetween = 0.0f;
        int itemsEnded = 0;

        // Get start point of diamonds path
        Vector2 startPathPos = WorldToAnchoredPos(startPos, container, Vector2.zero);

        // Calculate diamonds path details
        List<Vector3> diamondsPath = GetAnchoredPositions(path2);
        Vector3[] diamondsPathArray = diamondsPath.ToArray();
        // The last path point is replaced by the live end position, so the final element of path2
        // only reserves the slot; path2 must not be empty.
        diamondsPathArray[diamondsPathArray.Length - 1] = WorldToAnchoredPos(diamondsEndPos, container, Vector2.zero);

        // Spawn diamonds and move along diamonds path
        for (int a = 0; a < diamondsCount; a++)
        {
            diamonds[a] = Instantiate(diamondPrefab, container, false).GetComponent<RectTransform>();
            diamonds[a].anchoredPosition = startPathPos;
            Transform diamondInner = diamonds[a].GetChild(1);
            // Each diamond's cycle is offset by 0.1s more than the previous one, so they do not
            // pulse in sync.
            diamondInner.GetComponent<Animator>().SetFloat("cycleOffset", delayBetween);
            ParticleSystem ps = diamonds[a].GetChild(0).GetComponent<ParticleSystem>();
            var main = ps.main;
            // Particle duration grows with the stagger so each trail lasts until its diamond's
            // later start has been covered.
            main.duration = duration + delayBetween;
            ps.Play();
            delayBetween += 0.1F;
            diamonds[a].DOLocalPath(diamondsPathArray, duration, PathType.CatmullRom, PathMode.Ignore, 5, Color.red)
                .SetEase(easeMove)
                .SetDelay(delayTime)
                .OnComplete(() => {
                    ps.Stop();
                    diamondInner.gameObject.SetActive(false);
                    itemsEnded++;
                    // The purse refresh fires once, when the first diamond arrives, not once per
                    // diamond.
                    if (itemsEnded == 1)
                    {
                        Game.STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
                    }
                });
            delayTime += 0.1F;
        }

        // Wait until duration and clear the scene
        yield return new WaitForSeconds(duration + duration);

        content.SetActive(false);

        ClearContainer();

        // Reset only after cleanup, so Show calls made during the run are ignored rather than
        // starting a second wave.
        isHidden = true;
    }

    /// <summary>
    /// Convert RectTransform list into anchored position vector3 list
    /// </summary>
    public List<Vector3> GetAnchoredPositions(IEnumerable t)
    {
        List<Vector3> path = new List<Vector3>();
        foreach (RectTransform rect in t)
        {
            path.Add(rect.anchoredPosition);
        }

        return path;
    }
    
    private void ClearContainer()
    {
        // Destroy is deferred to end of frame, so iterating the children while destroying them
        // does not disturb the loop.
        foreach (RectTransform rt in container)
        {
            Destroy(rt.gameObject);
        }
    }

    /// <summary>
    /// Vector conversion funtion
    /// </summary>
    public Vector2 WorldToAnchoredPos(Transform from, RectTransform to, Vector2 finalOffset)
    {
        Vector2 localPosition;
        
        Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(null, from.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenPosition, null, out localPosition);

        // Converts via screen space with a null camera, which assumes a screen-space overlay
        // canvas; the result is offset by the container's own anchored position.
        return to.anchoredPosition + localPosition + finalOffset;
    }
}
