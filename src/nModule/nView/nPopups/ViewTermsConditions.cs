/*
 * Closable popup that shows either the terms or the conditions text, toggled by IsTermsActive,
 * inside a scrollable area. The area's bindable offset and size are reset on each show. The size
 * comes from the RectTransform of a child named Area; it is read on the first show where that
 * child is found and cached in mSizeSource. Switching between terms and conditions also resets the
 * bindable scroll position.
 */
using BelteNor.Binding;
using System;
using UnityEngine;

namespace nModule.nView.nPopups
{
    public class ViewTermsConditions : View
    {
        private bool mIsCloseable = true;
        private bool mIsTermsActive = true;

        private string mTerms = string.Empty;
        private string mConditions = string.Empty;

        private Vector2 mOffset;
        /// <summary>
        /// This is only the initial size. OnShow overwrites it with mSizeSource, which stays
        /// Vector2.zero until an Area child has been found.
        /// </summary>
        private Vector2 mSize = new Vector2(830, 560);

        private Vector2 mSizeSource;
        private Vector2 mScrollPos;

        [Bindable]
        public bool IsCloseable
        {
            get { return mIsCloseable; }
            set
            {
                mIsCloseable = value;
                RaisePropertyChanged(MemberName.Init<bool>(() => IsCloseable));
            }
        }

        [Bindable]
        public bool IsTermsActive
        {
            get { return mIsTermsActive; }
            set
            {
                mIsTermsActive = value;
                RaisePropertyChanged(MemberName.Init<bool>(() => IsTermsActive));
                // Set after the change is raised, so each switch between terms and conditions
                // moves the scroll position back to (0, 1) for whichever text is now shown.
                ScrollPos = Vector2.up;
            }
        }

        [Bindable]
        public string Terms
        {
            get { return mTerms; }
            set
            {
                mTerms = value;
                RaisePropertyChanged(MemberName.Init<string>(() => Terms));
            }
        }

        [Bindable]
        public string Conditions
        {
            get { return mConditions; }
            set
            {
                mConditions = value;
                RaisePropertyChanged(MemberName.Init<string>(() => Conditions));
            }
        }

        [Bindable]
        public Vector2 Offset
        {
            get { return mOffset; }
            set
            {
                mOffset = value;
                RaisePropertyChanged(MemberName.Init<Vector2>(() => Offset));
            }
        }

        [Bindable]
        public Vector2 Size
        {
            get { return mSize; }
            set
            {
                mSize = value;
                RaisePropertyChanged(MemberName.Init<Vector2>(() => Size));
            }
        }

        [Bindable]
        private Vector2 ScrollPos
        {
            get { return mScrollPos; }
            set
            {
                mScrollPos = value;
                RaisePropertyChanged(MemberName.Init<Vector2>(() => ScrollPos));
            }
        }

        public void Close()
        {
            if (OnClose != null) OnClose();
            Hide();
        }

        public System.Action OnClose { get; set; }

        public override void OnShow()
        {
            base.OnShow();

            // The Area lookup is retried on every show until it yields a non-zero sizeDelta. Once
            // a size is cached, later changes to Area's size are not picked up.
            if (mSizeSource == Vector2.zero)
            {
                var area = transform.Find("Area");
                if (area != null)
                    mSizeSource = area.GetComponent<RectTransform>().sizeDelta;
            }
            Offset = Vector2.zero;
            // Applied even when it is still zero, which replaces the 830x560 default with (0, 0).
            Size = mSizeSource;
            // Cleared on every show, so OnClose must be assigned afterwards. Close still hides the
            // view when no callback is set.
            OnClose = null;
        }
    }
}
