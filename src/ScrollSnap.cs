/*
 * Snaps a ScrollRect's content to the start of one active child, treated as a page, after a drag
 * or on request. Page offsets come from the sizes of active children, computed once in Init when
 * cacheSnapData is set or recomputed before each use. OnBeginDrag records the start position and
 * halts any running snap. OnEndDrag then picks a block jump, an end-of-content report, ForceDrag
 * for fast releases or Drag for slow ones. Both drag coroutines wait for inertia to fall below
 * velocityDragLimit, choose a page and animate the content through LerpRectPos, which raises
 * OnSnap when it lands.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;

public class ScrollSnap : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{
    public event Action<int> OnSnap;

    public ScrollRect scroll;
    public ScrollDirection direction;
    public int PageIndex;
    public float snapTime = 0.25f;
    public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Number of trailing pages never used as a target; the last reachable index is count - (1 +
    /// maxPageOffset), so 10 children with offset 2 give 7.
    /// </summary>
    public int maxPageOffset;
    public bool cacheSnapData;
    /// <summary>
    /// Pointer delta along the axis at release, at or above which OnEndDrag uses ForceDrag; in
    /// fixed-swipe mode, exceeding it triggers a block jump.
    /// </summary>
    public float forceDragDelta = 1f;
    /// <summary>
    /// Both drag coroutines wait until the axis velocity falls below this before snapping.
    /// </summary>
    public float velocityDragLimit = 1200;
    public bool useForceDragOnly;
    public bool initOnStart = true;
    public bool swipeOnly = true;
    public bool swipeFixedAmount;
    public int swipePageAmount = 3;

    Vector2[] sizes;
    /// <summary>
    /// Content offset of each active child's page, matching sizes by index.
    /// </summary>
    float[] positions;
    RectTransform transform;
    float normalizedPosition
    {
        get
        {
            // Horizontal reads the horizontal position; anything else uses the vertical axis.
            return direction == ScrollDirection.Horizontal ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition;
        }
        set
        {
            if (direction == ScrollDirection.Horizontal)
            {
                scroll.horizontalNormalizedPosition = value;
            }
            else
            {
                scroll.verticalNormalizedPosition = value;
            }
        }
    }
    /// <summary>
    /// Content local position along the snap axis; the setter keeps the other two coordinates.
    /// </summary>
    float rectPos
    {
        get
        {
            return direction == ScrollDirection.Horizontal ? scroll.content.localPosition.x : scroll.content.localPosition.y;
        }
        set
        {
            if (direction == ScrollDirection.Horizontal)
            {
                scroll.content.localPosition = new Vector3(value, scroll.content.localPosition.y, scroll.content.localPosition.z);
            }
            else
            {
                scroll.content.localPosition = new Vector3(scroll.content.localPosition.x, value, scroll.content.localPosition.z);
            }
        }
    }

    float startNormalPos;
    float endNormalPos;
    /// <summary>
    /// Magnitude of the last pointer delta at release; LerpRectPos turns it into the curve's
    /// starting value.
    /// </summary>
    float lastDelta;

    void Start()
    {
        if (initOnStart)
        {
            Init();
        }
    }

    /// <summary>
    /// Returns false when no ScrollRect is assigned or found on this object.
    /// </summary>
    public bool Init()
    {
        transform = GetComponent<RectTransform>();
        if (scroll == null)
        {
            scroll = GetComponent<ScrollRect>();
        }

        if (scroll == null)
        {
            Debug.LogError("ScrollSnap: ScrollRect reference is missing.");
            return false;
        }

        // Both ScrollRect directions are turned off so dragging never moves the content, and
        // OnEndDrag then changes pages only through block swipes.
        if(swipeFixedAmount && swipeOnly)
        {
            scroll.horizontal = false;
            scroll.vertical = false;
        }

        if (cacheSnapData)
        {
            sizes = GetChildrenSizes(scroll.content);
            positions = GetChildrenPositions(sizes, direction);
        }

        return true;
    }

    private void StartDrag(IEnumerator dragRoutine)
    {
        StartCoroutine(dragRoutine);
    }

    /// <summary>
    /// StopAllCoroutines halts every coroutine on this component, including a running LerpRectPos,
    /// and StopMovement clears the ScrollRect's velocity.
    /// </summary>
    private void StopDrag()
    {
        StopAllCoroutines();
        scroll.StopMovement();
    }

    public void ChangePage(bool increase = true)
    {
        // Stops at the first or last active child instead of asking SnapTo for an index out of
        // range.
        if ((PageIndex >= GetEnabledChildCount(scroll.content) - 1 && increase) || (PageIndex <= 0 && !increase))
            return;

        SnapTo((increase) ? PageIndex + 1 : (!increase) ? PageIndex - 1 : PageIndex);
    }

    public void ChangePages(bool increase)
    {
        ChangePage(swipePageAmount, increase);
    }

    public void ChangePage(int pageCount, bool increase)
    {
        // The index moves the full count first and is clamped afterwards. An overshoot lands on
        // the last reachable page: 10 children, page 8, +3 and offset 2 give 7. Anything below 0
        // gives 0.
        PageIndex += increase ? pageCount : -pageCount;

        if(PageIndex > GetEnabledChildCount(scroll.content) - 1 && increase)
        {
            PageIndex = GetEnabledChildCount(scroll.content) - (1 + maxPageOffset);
        }
        else if (PageIndex < 0 && !increase)
        {
            PageIndex = 0;
        }

        SnapTo(PageIndex);
    }

    IEnumerator Drag(bool isNegative)
    {
        // With inertia the content keeps gliding, so the snap waits for it to slow below
        // velocityDragLimit and then stops it.
        if(scroll.inertia)
        {
            while (Mathf.Abs(GetAxis(scroll.velocity)) >= velocityDragLimit)
            {
                yield return null;
            }
            scroll.StopMovement();
        }

        if (!cacheSnapData)
        {
            sizes = (GetChildrenSizes(scroll.content));
            positions = GetChildrenPositions(sizes, direction);
        }

        float closestPos = GetClosestPosition();

        float posA = rectPos;
        float posB = closestPos;

        // closestPos was taken from positions, so the exact match in GetPageIndexAtPos finds its
        // index.
        PageIndex = GetPageIndexAtPos(closestPos, positions);

        // Horizontal content already at its left end gets no snap when moving further that way.
        if (direction == ScrollDirection.Horizontal && normalizedPosition <= 0 && isNegative)
        {
            yield break;
        }

        if (direction == ScrollDirection.Horizontal)
        {
            float dist = isNegative ? posA - posB : posB - posA;

            // Reduces to dist > width / 6 of the first child. With width 600 the test is 200 -
            // (300 - dist) > 0, so a dist above 100 moves one page on in the drag direction
            // instead of settling on the nearest page.
            if (GetAxis(sizes[0]) / 3 - (GetAxis(sizes[0]) / 2 - dist) > 0)
            {
                SnapTo(PageIndex + (isNegative ? -1 : 1));
                yield break;
            }
        }

        yield return StartCoroutine(LerpRectPos(posA, posB));
    }

    /// <summary>
    /// Fast-release path: moves one page from the nearest in the drag direction, held at the first
    /// and last page, or stays on the nearest page with useForceDragOnly.
    /// </summary>
    IEnumerator ForceDrag(bool isNegative)
    {
        while (Mathf.Abs(GetAxis(scroll.velocity)) >= velocityDragLimit)
        {
            yield return null;
        }

        scroll.StopMovement();

        if (!cacheSnapData)
        {
            sizes = GetChildrenSizes(scroll.content);
            positions = GetChildrenPositions(sizes, direction);
        }

        float closestPos = GetClosestPosition();

        int pageIndex = GetPageIndexAtPos(closestPos, positions);
        float posA = rectPos;

        // Nearest page 0 with a negative drag stays 0, and nearest page 4 of 5 with a positive
        // drag stays 4.
        int newPageIndex = isNegative ? pageIndex - ((pageIndex == 0) ? 0 : 1) : pageIndex + ((pageIndex == positions.Length - 1) ? 0 : 1);

        if(useForceDragOnly)
        {
            newPageIndex = pageIndex;
        }
        var posB = positions[newPageIndex];

        // When the target lies beyond the content length and an offset is set, only the reported
        // page index is pulled back by maxPageOffset - 1; the animation still targets posB.
        if(maxPageOffset > 0 && -GetAxis(scroll.content.sizeDelta) > posB)
        {
            newPageIndex -= maxPageOffset - 1;
        }

        PageIndex = newPageIndex;

        if (direction == ScrollDirection.Horizontal && normalizedPosition <= 0 && isNegative)
        {
            yield break;
        }

        yield return StartCoroutine(LerpRectPos(posA, posB));
    }

    /// <summary>
    /// Scroll to specificed index of child object on the container in an animated manner
    /// </summary>
    /// <param name="useLerpMove">False to just snap instantly</param>
    public void SnapTo(int itemIndex, bool useLerpMove = true)
    {
        // Targets past the last reachable page are clamped to it, so index 9 with 10 children and
        // offset 2 becomes 7.
        if (itemIndex > GetEnabledChildCount(scroll.content) - (1 + maxPageOffset))
        {
            itemIndex = GetEnabledChildCount(scroll.content) - (1 + maxPageOffset);
        }

        if (!cacheSnapData)
        {
            positions = GetChildrenPositions(GetChildrenSizes(scroll.content), direction);
        }

        // With cacheSnapData set, positions stays null until Init has filled it.
        if(positions == null)
        {
            Init();
        }

        // With no active children the clamped index is negative, so the call does nothing.
        if (itemIndex >= positions.Length || itemIndex < 0)
            return;

        if (useLerpMove)
        {
            StartCoroutine(LerpRectPos(rectPos, positions[itemIndex]));
        }
        else
        {
            rectPos = positions[itemIndex];
        }

        PageIndex = itemIndex;

        // OnSnap fires here at once, and with animation LerpRectPos may raise it again when it
        // lands.
        if(OnSnap != null)
        {
            OnSnap(itemIndex);
        }
    }

    IEnumerator LerpRectPos(float posA, float posB)
    {
        if (posA == posB)
            yield break;

        // A horizontal target beyond the content's length while on page 0 ends the animation
        // without moving.
        if (direction == ScrollDirection.Horizontal && posB < -GetAxis(scroll.content.sizeDelta) && PageIndex == 0)
        {
            posB = -GetAxis(scroll.content.sizeDelta);
            yield break;
        }
        // Vertical content at its bottom end cannot move further down, only back up.
        if (direction == ScrollDirection.Vertical && normalizedPosition <= 0 && posB > posA)
            yield break;

        // The curve's first key is replaced by one at time 0 with value lastDelta * 0.001, so a
        // 200-unit release starts the motion 20% of the way to posB.
        animationCurve.RemoveKey(0);
        animationCurve.AddKey(new Keyframe(0, lastDelta * 0.001f));

        float t = 0;
        // Runs for snapTime seconds of frame time, one step per frame; posB is then set exactly
        // because the last step stops short of it.
        while (t < snapTime)
        {
            var val = t / snapTime;
            rectPos = Mathf.Lerp(posA, posB, animationCurve.Evaluate(val));
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        rectPos = posB;
        if(OnSnap != null)
        {
            OnSnap(PageIndex);
        }
    }

    /// <summary>
    /// Returns the first exact match, or 0 when none matches.
    /// </summary>
    int GetPageIndexAtPos(float pos, float[] positions)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            if (positions[i] == pos)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Linear scan for the offset nearest the current position, with ties going to the earlier
    /// page; it needs at least one active child.
    /// </summary>
    float GetClosestPosition()
    {
        float pos = rectPos;
        if (!cacheSnapData)
        {
            positions = GetChildrenPositions(GetChildrenSizes(scroll.content), direction);
        }

        float closest = positions[0];
        float dist = Mathf.Abs(positions[0] - pos);
        for (int i = 0; i < positions.Length; i++)
        {
            if (Mathf.Abs(positions[i] - pos) < dist)
            {
                dist = Mathf.Abs(positions[i] - pos);
                closest = positions[i];
            }
        }

        return closest;
    }

    float GetAxis(Vector2 vectorValue)
    {
        return (direction == ScrollDirection.Horizontal) ? vectorValue.x : vectorValue.y;
    }

    /// <summary>
    /// Each page starts where the earlier ones end. Horizontal offsets go negative and vertical
    /// ones positive: widths 300 and 400 give 0 and -300, and heights 100 and 200 give 0 and 100.
    /// </summary>
    private float[] GetChildrenPositions(Vector2[] childrenSizes, ScrollDirection direction)
    {
        float[] output = new float[childrenSizes.Length];
        float offset = 0;
        for (int i = 0; i < output.Length; i++)
        {
            output[i] = offset;
            offset += (direction == ScrollDirection.Horizontal) ? -childrenSizes[i].x : childrenSizes[i].y;
        }
        return output;
    }

    /// <summary>
    /// Only children active in the hierarchy count, so the array lines up with GetEnabledChildCount
    /// and the page indices used elsewhere.
    /// </summary>
    private Vector2[] GetChildrenSizes(RectTransform content)
    {
        var output = new Vector2[GetEnabledChildCount(content)];
        int index = 0;
        for (int i = 0; i < content.childCount; i++)
        {
            var child = content.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                output[index++] = ((RectTransform)child).rect.size;
            }
        }
        return output;
    }

    /// <summary>
    /// Stopping here ends any snap still animating from an earlier release before the user moves
    /// the content.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        startNormalPos = normalizedPosition;
        StopDrag();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!scroll.enabled || GetEnabledChildCount(scroll.content) == 0)
            return;

        lastDelta = Mathf.Abs(GetAxis(eventData.delta));

        endNormalPos = normalizedPosition;

        if(swipeFixedAmount)
        {
            // In fixed-swipe mode a fast enough release moves a whole block of pages, with the
            // direction taken from the drag delta's sign, flipped for vertical as pages go up.
            if (Mathf.Abs(GetAxis(eventData.delta)) > forceDragDelta)
            {
                scroll.StopMovement();
                ChangePage(swipePageAmount, direction == ScrollDirection.Vertical ? GetAxis(eventData.delta) > 0 : GetAxis(eventData.delta) < 0);
                return;
            }
            else if(swipeOnly)
            {
                return;
            }
        }

        // Vertical content no taller than the viewport has nowhere to snap to.
        if (GetAxis(scroll.content.sizeDelta) <= GetAxis(transform.sizeDelta) && direction == ScrollDirection.Vertical)
        {
            return;
        }

        // On either axis, isNegative means the content moved back toward the first page, since
        // vertical normalized position rises toward the top.
        bool isNegative = direction == ScrollDirection.Vertical ? startNormalPos < endNormalPos : endNormalPos < startNormalPos;

        if (!isNegative && direction == ScrollDirection.Vertical && normalizedPosition <= 0)
            return;

        // As much offset as pages or more would make the last-page index negative, so the offset
        // is dropped for this content.
        if(GetEnabledChildCount(scroll.content) <= maxPageOffset)
        {
            maxPageOffset = 0;
        }

        // Horizontal content at or past its right end reports the last reachable page without
        // animating.
        if (direction == ScrollDirection.Horizontal && normalizedPosition >= 1)
        {
            PageIndex = GetEnabledChildCount(scroll.content) - (1 + maxPageOffset);

            if (OnSnap != null)
            {
                OnSnap(PageIndex);
            }

            return;
        }

        // Vertical content past its bottom end shows the last reachable page.
        if(maxPageOffset > 0 && direction == ScrollDirection.Vertical && normalizedPosition < 0)
        {
            PageIndex = GetEnabledChildCount(scroll.content) - (1 + maxPageOffset);

            if (OnSnap != null)
            {
                OnSnap(PageIndex);
            }

            return;
        }

        // A forced release or a delta at or above forceDragDelta takes ForceDrag; slower releases
        // settle on the nearest page through Drag.
        if (useForceDragOnly || Mathf.Abs(GetAxis(eventData.delta)) >= forceDragDelta)
        {
            StartDrag(ForceDrag(isNegative));
        }
        else
        {
            StartDrag(Drag(isNegative));
        }
    }

    /// <summary>
    /// Counts children active in the hierarchy, so hidden children are skipped everywhere page
    /// counts are used.
    /// </summary>
    int GetEnabledChildCount(RectTransform tr)
    {
        int count = 0;

        foreach(Transform child in tr)
        {
            if (child.gameObject.activeInHierarchy)
            {
                count += 1;
            }
        }

        return count;
    }
}
