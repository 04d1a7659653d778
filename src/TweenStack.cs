/*
 * Keeps a vertical stack of gift notification cards in a container. Each new gift appears below
 * the others, older cards slide up by spacing, and once there are more entries than stackLimit the
 * oldest visible card fades out upward and is destroyed. Entries stay in the list after losing
 * their card, so RemoveItem can give the newest hidden entry a card again when a visible one
 * leaves, and then slide older cards down. UpdateItem adds to an entry's count, and entries are
 * found by sender, gift and receiver.
 */
using System.Collections.Generic;
using DG.Tweening;
using nModule.nBackend;
using UnityEngine;

public class TweenStack : MonoBehaviour
{
    public RectTransform container;
    public TweenPlayerGift tweenPlayerGift;
    public GameObject itemPrefab;

    private Vector2? basePos;
    public int stackLimit = 2;
    public float spacing = 120;
    public float tweenSwitchDuration = .5f;
    List<TweenStackItem> stack = new List<TweenStackItem>();

    public void AddItem(PlayerGift data, bool isPlayer)
    {
        GameObject item = Instantiate(this.itemPrefab, container, false);
        
        stack.Add(new TweenStackItem(item, data, isPlayer, this.tweenPlayerGift));

        if (stack.Count > 1)
        {
            // Every older card with a view moves up one spacing from where it currently is; the
            // new card, last in the list, keeps its prefab position.
            for (int i = 0; i < stack.Count - 1; i++)
            {
                if (stack[i].gameObject != null)
                {
                    stack[i].view.MoveUp(stack[i].view.rectTransform.anchoredPosition.y + this.spacing);
                }
            }
        }

        if (stack.Count > stackLimit)
        {
            // Scanning from the oldest, the first card still holding a view is the one pushed out,
            // one per added gift.
            for (int i = 0; i < stack.Count; i++)
            {
                if (stack[i].gameObject != null)
                {
                    // The card loses its view as the fade starts, so a gift added during the fade
                    // picks the next card, and the fade destroys the card it started on even if
                    // the list has changed since.
                    GameObject fading = stack[i].gameObject;
                    stack[i].gameObject = null;
                    stack[i].view.Hide(true).OnComplete(() =>
                    {
                        Destroy(fading);
                    });
                    break;
                }
            }
        }
        
        if (basePos == null)
        {
            // basePos is taken once, from the first card ever added, and Clear does not reset it.
            basePos = stack[0].view.rectTransform.anchoredPosition;
        }
    }
    
    public void UpdateItem(PlayerGift data)
    {
        if (this.stack.Count == 0)
        {
            Debug.LogWarning("Trying to update item data while stack count is 0.");
            return;
        }
        
        var item = GetItemByData(data);
        
        if (item == null)
        {
            Debug.LogWarning("Couldn't find item by data: " + data.player.id + ", " + data.gift.id);
            return;
        }

        // Counts accumulate: a card created with 3 that then receives updates of 2 and 5 shows
        // x10.
        item.giftCount += data.gift.count;
        
        if (item.gameObject != null)
        {
            item.view.SetGiftCount(item.giftCount, false);
        }
    }

    public void RemoveItem(PlayerGift data)
    {
        var item = GetItemByData(data);
        
        if (item == null)
        {
            Debug.LogWarning("Couldn't remove item: " + data.player.id + ", " + data.gift.id);
            return;
        }

        if (item.gameObject != null)
        {
            item.view.Hide().OnComplete(() =>
            {
                Destroy(item.gameObject);
            });
            
            if (stack.Count > stackLimit)
            {
                // With 5 items and stackLimit 2, id is 2, the entry just before the two newest,
                // and it gets a new card.
                int id = (this.stack.Count - this.stackLimit) - 1;
                if (id >= 0)
                {
                    CreateViewForItem(this.stack[id]);
                }
            }
        }

        // Only the removed entry and older ones are visited, so cards above the removed one slide
        // down one spacing to close the gap.
        for (int i = this.stack.IndexOf(item); i >= 0; i--)
        {
            if (this.stack[i] != item && this.stack[i].gameObject != null)
            {
                this.stack[i].view.MoveDown(this.stack[i].view.rectTransform.anchoredPosition.y - this.spacing);
            }
        }

        this.stack.Remove(item);
    }

    public TweenStackItem GetItemByData(PlayerGift data)
    {
        foreach (var item in this.stack)
        {
            // Entries match on sender id, gift id and receiver name; the first match wins.
            if (item.data.player.id == data.player.id
                && item.data.gift.id == data.gift.id
                && item.data.receiverName == data.receiverName)
            {
                return item;
            }
        }

        return null;
    }

    public void Clear()
    {
        this.stack.Clear();
        this.tweenPlayerGift.ResetPos();
        Utilz.ClearContainer(this.container);
    }

    private void CreateViewForItem(TweenStackItem item)
    {
        var go = Instantiate(this.itemPrefab, container, false);
        var view = item.UpdateView(go);
        // Spacing times stackLimit, plus 1, places the card above the visible stack: with spacing
        // 120 and limit 2 it sits 241 above basePos, and RemoveItem then tweens it down by one
        // spacing.
        view.view.rectTransform.anchoredPosition = new Vector2(0, basePos.Value.y + (spacing * this.stackLimit + 1));
        view.view.content.anchoredPosition = new Vector2(0, view.view.content.anchoredPosition.y);
        view.view.cg.alpha = 0;
        view.view.FadeIn(view.view.timeIn);
        item.view.SetGiftCount(item.giftCount, true);
    }
}
