/*
 * Ties one gift notification's data and running count to the card object that currently shows it;
 * TweenStack may clear or replace gameObject and view. The constructor fills and shows a new card,
 * and for a player's gift it may hand the icon to TweenPlayerGift so that it flies to the card
 * first. UpdateView binds a fresh card to the existing data.
 */
using nModule.nBackend;
using UnityEngine;

public class TweenStackItem
{
    public bool isPlayer;
    public GameObject gameObject;
    public TweenStackItemView view;
    public PlayerGift data;
    public int giftCount;

    public TweenStackItem(GameObject gameObject, PlayerGift data, bool isPlayer, TweenPlayerGift tweenPlayerGift)
    {
        this.gameObject = gameObject;
        this.data = data;
        this.isPlayer = isPlayer;
        this.view = gameObject.GetComponent<TweenStackItemView>();
        this.giftCount = data.gift.count;
        gameObject.name = "Item" + data.gift.id;
        bool showGift = true;
        if (view != null)
        {
            // The activeSelf check allows one flight at a time; a player gift arriving mid-flight
            // shows its own image normally.
            if (isPlayer && tweenPlayerGift.gameObject.activeSelf == false)
            {
                view.imgGift.gameObject.SetActive(false);
                tweenPlayerGift.SetIcon(CrutchGifts.views[data.gift.id].normal);
                if (CrutchGifts.views[data.gift.id].normal != null)
                {
                    if (view.imgGift == null)
                    {
                        tweenPlayerGift.Hide();
                    }
                    else
                    {
                        // showGift false keeps the card's image hidden after its texture loads, so
                        // the flight's completion callback reveals it.
                        showGift = false;
                        tweenPlayerGift.Show(view.imgGift.transform, () =>
                        {
                            if (view.imgGift == null)
                            {
                                tweenPlayerGift.Hide();
                            }
                            else
                            {
                                view.imgGift.gameObject.SetActive(true);
                            }
                        });
                    }
                }
            }
            view.SetData(data, showGift);
            view.SetGiftCount(this.giftCount, false);
            view.Show();
        }
        else
        {
            Debug.LogWarning("TweenStackItem: Tween view is missing.");
        }
    }

    /// <summary>
    /// Only rebinds the card and its data; the caller places it, fades it in and sets the count.
    /// </summary>
    public TweenStackItem UpdateView(GameObject gameObject)
    {
        this.gameObject = gameObject;
        this.view = this.gameObject.GetComponent<TweenStackItemView>();
        this.gameObject.name = "Item" + data.gift.id;
        this.view.SetData(this.data, true);
        return this;
    }
    
    public override string ToString()
    {
        return data.player.id + ": " + data.gift.id + " (" + data.gift.count + ")";
    }
}
