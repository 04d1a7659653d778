using System.Collections;
using UnityEngine;

/// <summary>
/// Animator extensions util
/// </summary>
public class AnimatorExtensions : MonoBehaviour
{
    /// <summary>
    /// Link to animator
    /// </summary>
    public Animator animator;
    /// <summary>
    /// Autodisable GO when animation ends
    /// </summary>
    public bool autoDisable;
    /// <summary>
    /// On disable default state name
    /// </summary>
    public string defaultClip;
    /// <summary>
    /// Disabe children objects on Disable
    /// </summary>
    public bool disableChildren = false;
    /// <summary>
    /// Enable children on embable of the object
    /// </summary>
    public bool enableChildren = false;
    /// <summary>
    /// Animators of child objects
    /// </summary>
    public Animator[] childAnimators;

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    private void OnEnable()
    {
        StartCoroutine(OnEnableRoutine());

        if (enableChildren)
        {
            foreach (Animator a in childAnimators)
            {
                a.gameObject.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        // Rewinds to defaultClip so the next enable starts from the default state; skipped when no
        // name is set.
        ResetAnimator();

        if (disableChildren)
        {
            foreach (Animator a in childAnimators)
            {
                a.gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator OnEnableRoutine()
    {
        // activeSelf is checked because OnEnable can run as part of activation; autoDisable false
        // leaves the object active.
        if (!gameObject.activeSelf || !autoDisable) yield break;

        // Waits one length of the clip playing now, then hides the object; throws if layer 0 has
        // no clip.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);

        gameObject.SetActive(false);
    }

    public void Deactivate()
    {
        animator.gameObject.SetActive(false);
    }

    private void ResetAnimator()
    {
        if (!string.IsNullOrEmpty(defaultClip))
        {
            animator.Play(defaultClip, 0, 0f);
        }
    }
}
