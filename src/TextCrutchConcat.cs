/*
 * Fills a Text with several localized strings joined by spacer, and rebuilds it on each language
 * change while the component is enabled. Awake rejects an empty list, or any empty ID, by logging
 * an error and removing the component, so OnEnable and TxtLocalize only ever see a full set of
 * IDs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(Text))]
public class TextCrutchConcat : MonoBehaviour {
    public string[] landIDs;

    Text txt;
    public string spacer = " ";

    void Awake() {
        bool empty = landIDs.Length == 0;
        foreach (var item in landIDs) {
            if (string.IsNullOrEmpty(item)) {
                empty = true;
                break;
            }
        }
        if (empty) {
            Debug.LogError("SET landID to - " + this.name);
            // Destroy waits for the end of the frame; disabled now, the component skips OnEnable.
            enabled = false;
            Destroy(this);
        } else {
            txt = GetComponent<Text>();
        }
    }

    void OnEnable() {
        nModule.Game.STATE.localization.lang.Watch(TxtLocalize);
        TxtLocalize(nModule.Game.STATE.localization.lang.val);
    }

    void OnDisable() {
        nModule.Game.STATE.localization.lang.StopWatch(TxtLocalize);
    }

    void TxtLocalize(Server.Generated.Payload.LangCode lang) {
        var builder = new StringBuilder();
        // Each entry is followed by the spacer, so the trailing one can be cut off by length
        // afterwards.
        foreach (var item in landIDs) {
            builder.Append(nModule.Game.STATE.localization.actionGetText(item));
            builder.Append(spacer);
        }
        if (landIDs.Length > 0 && !string.IsNullOrEmpty(spacer)) {
            // For IDs whose texts are "a" and "b" with spacer " ", the builder holds "a b "
            // (length 4), which is cut to "a b".
            builder.Length -= spacer.Length; // remove last spacer
        }
        var newTxt = builder.ToString();
        // An empty result keeps the current label.
        if (newTxt != string.Empty) {
            txt.text = newTxt;
        }
    }
}
