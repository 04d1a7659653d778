/*
 * Lets the Text lay out with best fit for its first frame, then keeps that size and removes this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DisableBestFit : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        GetComponent<Text>().resizeTextForBestFit = false;
        Destroy(this);
    }
}
