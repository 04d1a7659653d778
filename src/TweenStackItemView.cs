/*
 * Fills and animates one gift notification card. SetData writes the nickname line with an optional
 * league icon and receiver, and picks the background by whether a receiver is named. It loads the
 * gift image from CrutchGifts or from a URL, and the avatar from its URL. Downloads run as
 * coroutines on STATE.coroutinator's host, so their callbacks check whether the card still exists.
 * The tween methods build DOTween tweens and return them, letting TweenStack chain completion work
 * such as destroying the card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static nModule.Game;
using nModule.nBackend;
using UnityEngine;
using UnityEngine.UI;

public class TweenStackItemView : MonoBehaviour
{
    public RectTransform rectTransform;
    public RectTransform content;
    public GameObject gift;
    public GameObject imgBg;
    public GameObject imgBgAlert;
    public GameObject animShine;
    public GameObject giftCount;
    public Animator animGiftAmount;
    public CanvasGroup cg;
    public Ease easeIn;
    public Ease easeOut;
    public Ease easeInCg;
    public Ease easeOutCg;
    
    [Space]
    public Text txtNickname;
    public Text txtGiftCount;
    public RawImage rawAvatar;
    public RawImage rawLeague;
    public RawImage imgGift;

    /// <summary>
    /// URL of the last avatar request, so calling SetData again with the same player skips the
    /// download.
    /// </summary>
    private string loadedAvatarUrl;
    /// <summary>
    /// True from the avatar request until its success callback runs; while it is set, the avatar is
    /// not shown early.
    /// </summary>
    private bool pendingAvatar;
    public float timeIn = .5f;
    public float timeOut = .5f;
    /// <summary>
    /// Per-card texture cache keyed by gift URL; each successful load replaces the entry.
    /// </summary>
    Dictionary<string, Texture2D> giftsByUrl = new Dictionary<string, Texture2D>();

    /// <summary>
    /// The fully initial setup whenever item created.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="showGift">Don't show gift image if it's necessary to wait for area switch completion. For example must be hidden for player with gift popup.</param>
    public void SetData(PlayerGift data, bool showGift)
    {
        string txtLeagueId = string.Empty; 
        string txtReceiver = string.Empty;
        string nickname = data.player.nickname;

        if (string.IsNullOrEmpty(data.leagueId))
        {
            rawLeague.gameObject.SetActive(false);
        }
        else
        {
            // The league icon is shown only if the image already holds a texture; it then takes
            // the new one, and seven spaces are prefixed to the name text.
            if (rawLeague.texture != null)
            {
                rawLeague.gameObject.SetActive(true);
                rawLeague.texture = data.imgLeague;
                txtLeagueId = "       ";
            }
        }

        bool isReceiverPresent = string.IsNullOrEmpty(data.receiverName) == false;
        imgBg.SetActive(isReceiverPresent == false);
        imgBgAlert.SetActive(isReceiverPresent);
        
        if (nickname.Length > 15)
        {
            nickname = Utilz.Truncate(nickname, 15);
        }
        
        if (isReceiverPresent == true)
        {
            string sentTo = STATE.localization.actionGetText("TxtSentTo");
            // Rich text colours the localized sent-to phrase, and the receiver name follows in the
            // default colour.
            txtReceiver = " <color=\"#08e5ff\">" + sentTo + "</color> " + data.receiverName;
        }
        
        this.txtNickname.text = txtLeagueId + nickname + txtReceiver;

        // Hidden until a texture arrives from either source below.
        imgGift.gameObject.SetActive(false);

        if (string.IsNullOrEmpty(data.giftUrl))
        {
            CrutchGifts.GetNormalView(data.gift.id, (id, tex) =>
            {
                if (this.imgGift != null)
                {
                    this.imgGift.gameObject.SetActive(showGift);
                    this.imgGift.texture = tex;
                    this.imgGift.SetNativeSize();
                }
            });
        }
        else
        {
            // The download runs on the shared coroutine host rather than on this component.
            STATE.coroutinator.mono.StartCoroutine(CR_LoadGift(data.giftUrl));
        }
        
        if (data.player.avatarUrl != loadedAvatarUrl)
        {
            if (Utilz.IsValidUrl(data.player.avatarUrl))
            {
                this.loadedAvatarUrl = data.player.avatarUrl;
                this.pendingAvatar = true;
                STATE.coroutinator.mono.StartCoroutine(this.LoadAvatar(this.loadedAvatarUrl, delegate(Texture2D tex)
                {
                    // The card may have been destroyed during the download.
                    if (this.rawAvatar == null)
                    {
                        return;
                    }
                    this.rawAvatar.texture = tex;
                    this.rawAvatar.gameObject.SetActive(true);
                    pendingAvatar = false;
                }));
            }
            else
            {
                Debug.LogWarning("Invalid Broadcaster URL - '" + data.player.avatarUrl + "'");
            }
        }
        else if (pendingAvatar == false)
        {
            this.rawAvatar.gameObject.SetActive(true);
        }
    }

    IEnumerator CR_LoadGift(string giftUrl)
    {
        this.imgGift.gameObject.SetActive(false);
        if (Utilz.IsValidUrl(giftUrl))
        {
            WWW www = new WWW(giftUrl);
            yield return www;
            // The card may have been destroyed during the download.
            if (imgGift == null)
            {
                yield break;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                // Dictionary.Add throws on an existing key, so any earlier texture for the URL is
                // removed first.
                if (giftsByUrl.ContainsKey(giftUrl))
                {
                    giftsByUrl.Remove(giftUrl);
                }
                giftsByUrl.Add(giftUrl, www.texture);
                imgGift.texture = giftsByUrl[giftUrl];
                imgGift.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogWarning("Can't load gift texture (" + giftUrl + ") - " + www.error);
            }
        }
    }
    
    /// <summary>
    /// Calls back only on success; on error it logs, and SetData's pendingAvatar stays true.
    /// </summary>
    IEnumerator LoadAvatar(string url, Action<Texture2D> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            callback(www.texture);
        }
        else          
        {
            Debug.LogWarning("Broadcaster panel Can't Load (" + url + ") - " + www.error);
        }

    }

    #region TWEENS

    /// <summary>
    /// The slide to x 0 and the fade-in both take timeIn, and a horizontal punch fills the second
    /// half. With timeIn 0.5 the punch runs from 0.25 s to 0.5 s, and the count appears when the
    /// slide ends.
    /// </summary>
    public Sequence Show()
    {
        animShine.SetActive(true);
        return DOTween.Sequence()
            .Append(content.DOAnchorPosX(0, timeIn).SetEase(easeIn).OnComplete(() =>
            {
                giftCount.SetActive(true);
            })).Insert(0, this.FadeIn(timeIn)).Insert(timeIn / 2, this.content.DOPunchScale(new Vector3(.1f, 0, 0), timeIn / 2, 1));
    }

    /// <summary>
    /// With up set, the card fades while rising one card height, as when TweenStack pushes it off
    /// the top; otherwise content slides left by the card width.
    /// </summary>
    public Sequence Hide(bool up = false)
    {
        var seq = DOTween.Sequence().Append(this.FadeOut(timeOut));
        
        if (up == true)
        {
            seq.Insert(0, rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + rectTransform.sizeDelta.y, timeOut));
        }
        else
        {
            seq.Insert(0, content.DOAnchorPosX(-rectTransform.sizeDelta.x, timeOut).SetEase(easeOut));
        }
        
        return seq;
    }
    
    public void SetGiftCount(int giftCount, bool skipAnimation)
    {
        // The count animation plays only when asked and only if the card is active in the
        // hierarchy; the text is always updated.
        if (skipAnimation == false && gameObject.activeInHierarchy == true)
        {
            animGiftAmount.Play("num_in", -1, 0);
        }
        txtGiftCount.text = "x" + giftCount;
    }
    
    /// <summary>
    /// endValue is an absolute y; callers pass the current y plus or minus the stack spacing.
    /// </summary>
    public Tween MoveUp(float endValue)
    {
        return rectTransform.DOAnchorPosY(endValue, timeOut);
    }
    
    public Tween MoveDown(float endValue)
    {
        return rectTransform.DOAnchorPosY(endValue, timeOut);
    }
    
    public Tween FadeIn(float duration)
    {
        // Both fades start from the current alpha and use easeOutCg.
        return DOTween.To(() => cg.alpha, x => cg.alpha = x, 1, duration).SetEase(easeOutCg);
    }
    
    public Tween FadeOut(float duration)
    {
        return DOTween.To(() => cg.alpha, x => cg.alpha = x, 0, duration).SetEase(easeOutCg);
    }

    #endregion
}
