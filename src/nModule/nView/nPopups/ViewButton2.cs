/*
 * Two-button popup that extends ViewButton1 with a bindable cancel-button type, a cancel label and
 * an OnCancel callback. The callback runs before the view hides.
 */
using BelteNor.Binding;
using System;

namespace nModule.nView.nPopups
{
    public class ViewButton2 : ViewButton1
    {
        private ButtonTypes mButtonCancelType;
        private string mCancelText = string.Empty;

        [Bindable]
        public Enum ButtonCancelType
        {
            get { return mButtonCancelType; }
            set
            {
                // The value is stored by casting, so it has to be a ButtonTypes.
                mButtonCancelType = (ButtonTypes)value;
                RaisePropertyChanged(MemberName.Init<Enum>(() => ButtonCancelType));
            }
        }

        [Bindable]
        public string CancelText
        {
            get { return mCancelText; }
            set
            {
                mCancelText = value;
                RaisePropertyChanged(MemberName.Init<string>(() => CancelText));
            }
        }

        public void Cancel()
        {
            if (OnCancel != null) OnCancel();
            Hide();
        }

        public System.Action OnCancel { get; set; }

        public override void OnShow()
        {
            base.OnShow();
            // Cleared after the base show, so a caller must assign OnCancel after showing the
            // popup. Cancel still hides the view when no callback is set.
            OnCancel = null;
        }
    }
}
