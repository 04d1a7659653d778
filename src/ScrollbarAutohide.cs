/*
 * Fades a scrollbar's CanvasGroup in while its ScrollRect is scrolling, and out after a quarter
 * second without scroll events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ScrollbarAutohide : MonoBehaviour 
{
    public ScrollRect scrollRect;
    private bool scrolling;
    private IEnumerator coroutine;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Kept in a field so that OnDisable removes the same delegate instance that OnEnable added.
    /// </summary>
    private UnityEngine.Events.UnityAction<Vector2> onScroll;

	void Awake () 
    {
        // Created once, so re-enabling resumes this same enumerator from where StopCoroutine left
        // it instead of starting fresh.
        coroutine = ShowScrollbar();
        canvasGroup = GetComponent<CanvasGroup>();
        onScroll = (vec) => { scrolling = true; };
	}
	
	void OnEnable()
    {
        scrolling = false;
        canvasGroup.alpha = 0;
        scrollRect.onValueChanged.AddListener(onScroll);
        StartCoroutine(coroutine);
	}

    void OnDisable()
    {
        // Removes only the listener added in OnEnable; other scripts keep theirs.
        scrollRect.onValueChanged.RemoveListener(onScroll);
        StopCoroutine(coroutine);
    }

    IEnumerator ShowScrollbar()
    {
        while (true)
        {
            yield return null;

            if (scrolling)
            {
                while (canvasGroup.alpha < 1)
                {
                    // At 4 per second, a full fade from 0 to 1 takes 0.25 s.
                    canvasGroup.alpha += Time.deltaTime*4;
                    if (canvasGroup.alpha > 1) canvasGroup.alpha = 1;
                    yield return null;
                }

                while (scrolling)
                {
                    // Each wait clears the flag. A scroll event during the wait sets it again and
                    // extends the hold by another 0.25 s.
                    scrolling = false;
                    yield return new WaitForSeconds(0.25f);
                }

                while (canvasGroup.alpha > 0)
                {
                    if (scrolling) break;

                    canvasGroup.alpha -= Time.deltaTime*4;
                    if (canvasGroup.alpha < 0) canvasGroup.alpha = 0;
                    yield return null;
                }
            }
        }
    }
}
