/*
 * Adds a click sound to a UI Button and, when landID is set, a localized label that is rewritten
 * on each language change. Awake caches the Button and the label, OnEnable subscribes to the
 * language watcher and the click event, and OnDisable removes both. Pointer events toggle the
 * Button off and on to reset its transition state, and a static field shared by all instances
 * records the button last pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ButtonCrutch : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// Set on every pointer down and never cleared here, so it keeps pointing at the last pressed
    /// instance.
    /// </summary>
    static ButtonCrutch lastActiveButton;

    Text txt;

    public Button btn { get; private set; }

    public string snd = "btn";
    public string landID = string.Empty;

    void Awake() {
        btn = GetComponent<Button>();
        if (!string.IsNullOrEmpty(landID)) {
            // Needs a child named content holding a child named txt with a Text component, or the
            // chain fails here.
            txt = btn.transform.Find("content").Find("txt").GetComponent<Text>();
        }
    }

    void OnEnable() {
        if (!string.IsNullOrEmpty(landID)) {
            nModule.Game.STATE.localization.lang.Watch(BtnLocalize);
            BtnLocalize(nModule.Game.STATE.localization.lang.val);
        }
        // Compares against empty only, so a null snd still adds the listener.
        if (snd != string.Empty) {
            btn.onClick.AddListener(BtnClick);
        }
    }

    void OnDisable() {
        if (!string.IsNullOrEmpty(landID)) {
            nModule.Game.STATE.localization.lang.StopWatch(BtnLocalize);
        }
        if (snd != string.Empty) {
            btn.onClick.RemoveListener(BtnClick);
        }
    }

    void BtnLocalize(Server.Generated.Payload.LangCode lang) {
        var newTxt = nModule.Game.STATE.localization.actionGetText(landID);
        // An empty lookup keeps whatever text the label already shows.
        if (newTxt != string.Empty) {
            txt.text = newTxt;
        }
    }

    void BtnClick() {
        nModule.Game.STATE.sound.playBreak.SetByForce(snd);
    }

    void ResetButtonAnimState() {
        //reset animtion state: sometimes stack.
        btn.enabled = false;
        btn.enabled = true;
    }
    #region UI interface actions
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
        lastActiveButton = this;
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        // The button last pressed is skipped, and others are reset only while onTap is true.
        if (lastActiveButton != this) {
            if (nModule.Game.STATE.app.onTap.val) {//если кнопки зависли: делаем анимцию сразу
                ResetButtonAnimState();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Every exit resets, whichever button was pressed.
        ResetButtonAnimState();
    }
    #endregion
}
