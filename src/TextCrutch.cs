/*
 * Keeps a Text filled with the localized string for landID and refreshes it on each language
 * change while the component is enabled. The string can be trimmed at the end, wrapped in prefix
 * and postfix, and upper-cased. An empty landID only logs an error, and the component then does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(Text))]
public class TextCrutch: MonoBehaviour {
    public string landID;

    [Space]
    public string prefix;
    public string postfix;
    public int deleteLastChars = 0;
    public bool toUpper;

    Text txt;
    void Awake() {
        if (!string.IsNullOrEmpty(landID)) {
            txt = GetComponent<Text>();
        } else {
            Debug.LogError("SET landID to - " + this.name);
        }
    }

    void OnEnable() {
        if (!string.IsNullOrEmpty(landID)) {
            nModule.Game.STATE.localization.lang.Watch(TxtLocalize);
            TxtLocalize(nModule.Game.STATE.localization.lang.val);
        }
    }

    void OnDisable() {
        if (!string.IsNullOrEmpty(landID)) {
            nModule.Game.STATE.localization.lang.StopWatch(TxtLocalize);
        }
    }

    void TxtLocalize(Server.Generated.Payload.LangCode lang) {
        var newTxt = nModule.Game.STATE.localization.actionGetText(landID);
        if(deleteLastChars > 0) {
            // Min caps the cut at the string's length: deleting 5 from "Hi" leaves "", and then
            // nothing is written.
            newTxt = newTxt.Remove(newTxt.Length - Mathf.Min(deleteLastChars, newTxt.Length));
        }
        // Checked after trimming, so a fully trimmed string leaves the label unchanged.
        if (newTxt != string.Empty) {
            txt.text = new System.Text.StringBuilder().Append(prefix).Append(newTxt).Append(postfix).ToString();
            if (toUpper) {
                txt.text = txt.text.ToUpper();
            }
        }
    }
}
