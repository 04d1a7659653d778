/*
 * One bet slot. It shows a chip image, the amount text and a cancel button. _IsCanShowCancelBtn
 * decides whether SetBetValue reveals the cancel button, and a cancel click runs the caller's
 * action and then clears the slot.
 */
using nModule.nBackend;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace nModule.nView
{
    public class BetResultItem : MonoBehaviour
    {
        [SerializeField]
        private Image _chipImg;

        [SerializeField]
        private Button _cancelBtn;

        [SerializeField]
        private Text _valueTxt;

        /// <summary>
        /// Set through SetIsCanShowCancelBtn. It only affects later SetBetValue calls.
        /// </summary>
        private bool _IsCanShowCancelBtn = true;

        private void Awake()
        {
            Reset();
        }

        public void Reset()
        {
            _chipImg.gameObject.SetActive(false);
            _cancelBtn.gameObject.SetActive(false);

            _valueTxt.text = string.Empty;
        }

        public void SetBetValue(string value)
        {
            _valueTxt.text = value;

            _chipImg.gameObject.SetActive(true);
            _cancelBtn.gameObject.SetActive(_IsCanShowCancelBtn);
        }

        /// <summary>
        /// This changes only the text. The chip image and cancel button keep their current
        /// visibility.
        /// </summary>
        public void SetWinBetValue(int value)
        {
            _valueTxt.text = Utilz.ParseBetText(value);

        }

        public void HideCancelBtn()
        {
            _cancelBtn.gameObject.SetActive(false);
        }

        public void AddListenerCancelBtn(UnityAction action)
        {
            // Each call adds another listener. Reset runs after the caller's action, so the slot
            // is blank once a cancel finishes.
            _cancelBtn.onClick.AddListener(() =>
            {
                action();
                Reset();
            });
        }

        public void SetIsCanShowCancelBtn(bool value)
        {
            _IsCanShowCancelBtn = value;
        }
    }
}
