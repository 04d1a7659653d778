/*
 * Sets target to value delay seconds after each enable, and to the opposite at once on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetActiveWithDelay : MonoBehaviour
{

    public GameObject target;
    public bool value = true;
    public float delay = 0.5f;

    void OnEnable()
    {
        StartCoroutine(CR_SetActive());
    }

    void OnDisable()
    {
        target.SetActive(!value);
    }

    IEnumerator CR_SetActive()
    {
        yield return new WaitForSeconds(delay);
        target.SetActive(value);
    }
}
