/*
 * Plays the sound named by snd each time the attached Toggle turns on; turning it off is silent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Toggle))]
public class ToggleCrutch: MonoBehaviour {

    Toggle tgl;

    public string snd = "btn";

    void Awake() {
        tgl = GetComponent<Toggle>();
        tgl.onValueChanged.AddListener(v => {
            if (v) {
                nModule.Game.STATE.sound.playBreak.SetByForce(snd);
            }
        });
    }
}
