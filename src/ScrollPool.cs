/*
 * Keeps a scroll list of any length on a fixed set of recycled prefab copies. Add records each
 * entry's size and grows the content along the single scroll axis, spawning a new copy only while
 * the entry count is within PoolLimit. Once the list fills the pool, each ScrollRect value change
 * runs OnScroll. OnScroll moves the copy that left the viewport to the other end of the chain and
 * resizes it, treating pool as a ring through headIndex and tailIndex while DataIndex follows the
 * entry at the tail. Init must run before Add or Clear; Awake calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class ScrollPool : MonoBehaviour, IEndDragHandler
{
    public GameObject prefab;
    [Space]
    public ScrollRect scroll;

    /// <summary>
    /// Ring of spawned copies in placement order from headIndex around to tailIndex; only Clear
    /// empties it.
    /// </summary>
    public List<RectTransform> pool;
    public float snapPoint;

    [HideInInspector]
    public int headIndex, tailIndex = -1;
    [HideInInspector]
    public RectTransform content;

    public event Action<RectTransform, int, bool> OnItemAppear;
    public event Action<RectTransform, int, bool> OnItemDisappear;
    public event Action OnScrollNearStop;
    public event Action<Vector2> OnItemAdd;

    public int DataIndex
    {
        get;
        private set;
    }
    public int PoolLimit
    {
        get;
        private set;
    }

    /// <summary>
    /// Size of every entry added, indexed by entry; its count is totalAmount, and recycled copies
    /// take their size from here.
    /// </summary>
    List<Vector2> totalSizes;
    Coroutine onNearStopRoutine;
    public float nearStopVelocity = 10f;
    public int basePoolLimit = 10;
    public float snapThreshold = 10f;

    /// <summary>
    /// Hides the inherited transform with the component's RectTransform, which Init assigns.
    /// </summary>
    public RectTransform transform
    {
        get; set;
    }
    public int totalAmount
    {
        get
        {
            return totalSizes.Count;
        }
    }

    /// <summary>
    /// Vertical lists grow downward along negative y and horizontal ones along positive x, so item
    /// offsets are multiplied by this sign.
    /// </summary>
    int AxisSign
    {
        get
        {
            return scroll.vertical ? -1 : 1;
        }
    }


    void Awake()
    {
        Init();
    }

    public void Init()
    {
        transform = GetComponent<RectTransform>();
        scroll = GetComponent<ScrollRect>();

        content = scroll.content;
        pool = new List<RectTransform>();
        totalSizes = new List<Vector2>();
        DataIndex = -1;
        PoolLimit = basePoolLimit;

        // With both directions enabled the method stops here, before OnScroll is subscribed and
        // before Clear, so no recycling happens.
        if(scroll.horizontal && scroll.vertical)
        {
            Debug.LogError("Infinite scroll works only with one direction selected.\nPlease choose either Horizontal or Vertical movement direction.");
            return;
        }


        scroll.onValueChanged.AddListener(OnScroll);

        Clear();
    }

    public void Clear()
    {
        // Only the length along the scroll axis is reset; Add grows it back one entry at a time.
        content.sizeDelta = scroll.horizontal ? new Vector2(0, content.sizeDelta.y) : new Vector2(content.sizeDelta.x, 0);
        content.anchoredPosition = Vector2.zero;
        pool.Clear();
        totalSizes.Clear();
        DataIndex = -1;
        headIndex = 0;
        tailIndex = -1;
        PoolLimit = basePoolLimit;

        foreach(RectTransform child in content)
        {
            Destroy(child.gameObject);
        }
    }

    public void Add()
    {
        Add((prefab.transform as RectTransform).sizeDelta);
    }

    public void Add(Vector2 itemSize)
    {
        scroll.StopMovement();

        // Content length grows for every entry, pooled or not, so the scroll range covers the
        // whole list.
        content.sizeDelta += GetVector(GetAxis(itemSize));

        totalSizes.Add(itemSize);

        // Entries beyond PoolLimit get no copy of their own; they are shown later when OnScroll
        // recycles a copy onto them.
        if(totalAmount <= PoolLimit)
        {
            var item = Spawn();
            pool.Add(item);
            item.sizeDelta = itemSize;

            if (pool.Count == 0)
            {
                SetItemPos(item, Vector2.zero);
            }
            else
            {
                // Placed at the pool's summed length minus its own size, which is its start
                // offset. Two 100-high copies plus a new 50-high one give 250 - 50 = 200, so a
                // vertical list puts it at (0, -200).
                SetItemPos(item, GetVector(GetPoolSize() - GetAxis(itemSize)) * AxisSign);
            }

            tailIndex = totalAmount - 1;

            if(OnItemAppear != null)
            {
                OnItemAppear(item, tailIndex, false);
            }

            DataIndex++;
        }

        if (OnItemAdd != null)
        {
            OnItemAdd(itemSize);
        }
    }

    RectTransform Spawn()
    {
        RectTransform item = Instantiate(prefab).GetComponent<RectTransform>();
        item.SetParent(content, false);
        return item;
    }

    /// <summary>
    /// Recycling runs only once the list has at least PoolLimit entries, so the pool is full.
    /// </summary>
    void OnScroll(Vector2 vector)
    {
        if(totalAmount < PoolLimit)
            return;
        
        // Tests whether the head copy has passed the viewport's leading edge. For vertical, a
        // 100-high copy at y 0 with content y 150 gives GetItemPos -250; plus 100 is -150, below
        // -100, so the head moves after the tail.
        if( (scroll.vertical && GetItemPos(headIndex) + GetAxis(pool[headIndex].sizeDelta) < GetAxis(pool[headIndex].sizeDelta) * AxisSign) 
            || 
            (scroll.horizontal && GetItemPos(headIndex) + GetAxis(pool[headIndex].sizeDelta) > GetAxis(pool[headIndex].sizeDelta) * AxisSign) )
        {
            // No entry follows the tail, so nothing is recycled.
            if (DataIndex + 1 > totalSizes.Count - 1)
            {
                return;
            }

            if(OnItemDisappear != null)
            {
                OnItemDisappear(pool[headIndex], DataIndex, true);
            }

            pool[headIndex].anchoredPosition = GetVector(GetAxis(pool[tailIndex].anchoredPosition + pool[tailIndex].sizeDelta * AxisSign));
            pool[headIndex].sizeDelta = totalSizes[DataIndex + 1];

            if(OnItemAppear != null)
            {
                OnItemAppear(pool[headIndex], DataIndex + 1, false);
            }

            tailIndex = headIndex;
            // The old head becomes the tail and the head advances one slot, wrapping to 0 after
            // the last slot.
            headIndex = (headIndex >= pool.Count - 1) ? 0 : headIndex + 1;
            DataIndex++;

            // Repeats the test with the new head, so a jump spanning several copies recycles each
            // in turn until none qualifies.
            OnScroll(Vector2.zero);
        }
        else if( (scroll.vertical && GetItemPos(headIndex) + GetAxis(pool[headIndex].sizeDelta) >= 0 ) || (scroll.horizontal && GetItemPos(headIndex) + GetAxis(pool[headIndex].sizeDelta) < 0 ))
        {
            // Reached when the head copy's leading edge is at or inside the viewport, leaving a
            // gap. DataIndex - pool.Count is the entry just before the head, and a negative value
            // means the list start is already shown.
            if (DataIndex - pool.Count < 0)
            {
                return;
            }

            if(OnItemDisappear != null)
            {
                OnItemDisappear(pool[tailIndex], DataIndex - (pool.Count + 1), false);
            }

            // The tail copy moves to one entry length before the head and is sized for that entry.
            pool[tailIndex].anchoredPosition = GetVector(GetAxis(pool[headIndex].anchoredPosition + totalSizes[DataIndex - pool.Count] * -AxisSign));
            pool[tailIndex].sizeDelta = totalSizes[DataIndex - pool.Count];

            if(OnItemAppear != null)
            {
                OnItemAppear(pool[tailIndex], DataIndex - pool.Count, true);
            }

            headIndex = tailIndex;
            // The old tail becomes the head and the tail steps back one slot, wrapping from slot 0
            // to the last slot.
            tailIndex = tailIndex < 1 ? pool.Count - 1 : headIndex - 1;
            DataIndex--;

            OnScroll(Vector2.zero);
        }
    }

    float GetPoolSize()
    {
        float size = 0;

        for(int i = 0; i < pool.Count; i++)
        {
            size += GetAxis(pool[i].sizeDelta);
        }

        return size;
    }

    float GetAxis(Vector2 vector)
    {
        return scroll.horizontal ? vector.x : vector.y;
    }

    Vector2 GetVector(float value)
    {
        return scroll.horizontal ? new Vector2(value, 0) : new Vector2(0, value);
    }

    void SetItemPos(RectTransform item, Vector2 pos)
    {
        item.anchoredPosition = pos;    
    }

    /// <summary>
    /// For vertical content a copy at y -k gives k - contentY - size - offset; OnScroll adds size
    /// back, leaving k - contentY, the copy's leading edge measured from the viewport's leading
    /// edge.
    /// </summary>
    float GetItemPos(int poolIndex, float offset = 0)
    {
        return -GetAxis(pool[poolIndex].anchoredPosition) - (GetAxis(content.anchoredPosition) + GetAxis(pool[poolIndex].sizeDelta) + offset);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if(onNearStopRoutine != null)
        {
            StopCoroutine(onNearStopRoutine);
        }

        // Restarting instead of stacking keeps one wait running per drag release.
        onNearStopRoutine = StartCoroutine(OnScrollNearStopRoutine());
    }

    IEnumerator OnScrollNearStopRoutine()
    {
        // Compares the speed, so movement in either direction keeps the wait going.
        while(Mathf.Abs(GetAxis(scroll.velocity)) > nearStopVelocity)
        {
            yield return null;
        }

        if(OnScrollNearStop != null)
        {
            OnScrollNearStop();
        }
    }
}
