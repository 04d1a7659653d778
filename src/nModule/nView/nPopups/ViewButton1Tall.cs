/*
 * Tall single-button popup with a title, three message lines, an icon and a button label, each a
 * bindable property that notifies the UI when set. OnShow blanks all of them and clears both
 * callbacks. A view reused from the queue cache therefore shows nothing from its previous use
 * until the caller fills it in. Apply and Close run their callback, if any, and then hide the
 * view.
 */
using BelteNor.Binding;
using UnityEngine;
using System;

namespace nModule.nView.nPopups
{
	public class ViewButton1Tall : View
	{
		Sprite mIcon;
		string mTitle    = string.Empty;
		string mMessage0 = string.Empty;
		string mMessage1 = string.Empty;
		string mMessage2 = string.Empty;
		string mApplyText= string.Empty;
		[Bindable]
		public string Title
		{
			get { return mTitle; }
			set
			{
				mTitle = value;
				RaisePropertyChanged(MemberName.Init(() => Title));
			}
		}
		[Bindable]
		public string Message0
		{
			get { return mMessage0; }
			set
			{
				mMessage0 = value;
				RaisePropertyChanged(MemberName.Init(() => Message0));
			}
		}
		[Bindable]
		public string Message1
		{
			get { return mMessage1; }
			set
			{
				mMessage1 = value;
				RaisePropertyChanged(MemberName.Init(() => Message1));
			}
		}
		[Bindable]
		public string Message2
		{
			get { return mMessage2; }
			set
			{
				mMessage2 = value;
				RaisePropertyChanged(MemberName.Init(() => Message2));
			}
		}
		[Bindable]
		public string ApplyText
		{
			get { return mApplyText; }
			set
			{
				mApplyText = value;
				RaisePropertyChanged(MemberName.Init(()=> ApplyText));
			}
		}
		[Bindable]
		public Sprite Icon
		{
			get { return mIcon; }
			set
			{
				mIcon = value;
				RaisePropertyChanged(MemberName.Init(() => Icon));
			}
		}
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
			Title      = string.Empty;
			Message0   = string.Empty;
			Message1   = string.Empty;
			Message2   = string.Empty;
			ApplyText  = string.Empty;
			OnApply    = null;
			OnClose    = null;
			// Icon is reset to null, so a caller that sets no icon shows no sprite rather than the
			// previous popup's.
			Icon       = null;
		}
	}
}
