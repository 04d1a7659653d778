/*
 * Single-button popup whose texts, size, offset, button colour and closeability are bindable
 * properties that notify the UI on each set. Apply and Close run their callback and then hide the
 * view. OnShow clears both callbacks, zeroes Offset and restores Size to the layout's own size. It
 * leaves Title, Message, ApplyText, IsCloseable and ButtonOkType as the previous use set them, so
 * callers set those each time.
 */
using System.Linq.Expressions;
using BelteNor.Binding;
using UnityEngine;
using System;

namespace nModule.nView.nPopups
{
	public class ViewButton1 : View
	{
		string mTitle   = string.Empty;
		string mMessage = string.Empty;
		string mApplyText = string.Empty;
		bool mIsCloseable;
		Vector2 mOffset;
		Vector2 mSize = new Vector2(830, 560);
		ButtonTypes mButtonOkType = ButtonTypes.blue;
		[Bindable]
		public Enum ButtonOkType
		{
			get { return mButtonOkType; }
			set
			{
				// The value is cast to ButtonTypes, so assigning a value of any other enum type
				// throws InvalidCastException.
				mButtonOkType = (ButtonTypes) value;
				RaisePropertyChanged(MemberName.Init(()=> ButtonOkType));
			}
		}
		[Bindable]
		public bool IsCloseable
		{
			get { return mIsCloseable; }
			set
			{
				mIsCloseable = value;
				RaisePropertyChanged(MemberName.Init(()=> IsCloseable));
			}
		}
		[Bindable]
		public string Title
		{
			get { return mTitle; }
			set
			{
				mTitle = value;
				RaisePropertyChanged(MemberName.Init(()=> Title));
			}
		}
		[Bindable]
		public string Message
		{
			get { return mMessage; }
			set
			{
				mMessage = value;
				RaisePropertyChanged(MemberName.Init(()=> Message));
			}
		}
		[Bindable]
		public string ApplyText
		{
			get { return mApplyText; }
			set
			{
				mApplyText = value;
				RaisePropertyChanged(MemberName.Init(() => ApplyText));
			}
		}

		[Bindable]
		public Vector2 Offset
		{
			get { return mOffset; }
			set
			{
				mOffset = value;
				RaisePropertyChanged(MemberName.Init(() => Offset));
			}
		}		
		
		[Bindable]
		public Vector2 Size
		{
			get { return mSize; }
			set
			{
				mSize = value;
				RaisePropertyChanged(MemberName.Init(() => Size));
			}
		}
		/// <summary>
		/// The Area child's designed sizeDelta, read on the first show. Vector2.zero means not read
		/// yet, so a view without an Area child retries on every show and resets Size to zero.
		/// </summary>
		Vector2 mSizeSource;
		public void Apply()
		{
			if (OnApply != null) OnApply();
			Hide();
		}
		public void Close()
		{
			if (OnClose != null) OnClose();
			Hide();
		}
		public Action OnApply { set; get; }
		public Action OnClose { set; get; }
		public override void OnShow()
		{
			base.OnShow();
			if (mSizeSource == Vector2.zero)
			{
				var area = transform.Find("Area");
				if (area != null)
				{
					mSizeSource = area.GetComponent<RectTransform>().sizeDelta;
				}
			}
			OnApply    = null;
			OnClose    = null;
			Offset     = Vector2.zero;
			Size       = mSizeSource;
		}
		public enum ButtonTypes
		{
			blue,
			green
		}
	}
}
