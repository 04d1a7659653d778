/*
 * With autoDisable set, each enable hides this GameObject after one run of the clip playing on
 * Animator layer 0.
 */
using UnityEngine;
using System.Collections;

public class AnimDeactivate : MonoBehaviour {

    public GameObject obj;
    public bool autoDisable;

    void OnEnable()
    {
        StartCoroutine(OnEnableRoutine());
    }   

    IEnumerator OnEnableRoutine()
    {
        if (!gameObject.activeSelf || !autoDisable)
            yield break;


        // Needs an Animator on this object with a clip playing on layer 0.
        yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
        gameObject.SetActive(false);
    }

	public void Deactivate()
    {
        obj.SetActive(false);
    }
}
