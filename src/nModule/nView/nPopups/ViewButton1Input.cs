/*
 * Single-button form that edits a Data record of name, email and phone through bindable
 * properties. The Email setter revalidates and updates IsValid, while the Name and Phone hooks do
 * nothing. Setting Model adopts the caller's Data object, copies its fields through the setters
 * and rebinds. Apply and Close pass that same object to their callback before hiding.
 */
using System;
using BelteNor.Binding;

namespace nModule.nView.nPopups
{
	public class ViewButton1Input : View
	{
		bool mIsValid;
		Data mModel = new Data();
		[Bindable]
		public string Name
		{
			get { return mModel.Name; }
			set
			{
				mModel.Name = value;
				OnNameSet(value);
				RaisePropertyChanged(MemberName.Init(() => Name));
			}
		}

		[Bindable]
		public string Email
		{
			get { return mModel.Email; }
			set
			{
				mModel.Email = value;
				OnEmailSet(value);
				RaisePropertyChanged(MemberName.Init(() => Email));
			}
		}

		[Bindable]
		public string Phone
		{
			get { return mModel.Phone; }
			set
			{
				mModel.Phone = value;
				OnPhoneSet(value);
				RaisePropertyChanged(MemberName.Init(() => Phone));
			}
		}

		[Bindable]
		public bool IsValid
		{
			get { return mIsValid; }
			set
			{
				mIsValid = value;
				RaisePropertyChanged(MemberName.Init(() => IsValid));
			}
		}

		public Data Model
		{
			get { return mModel; }
			set
			{
				// OnModelSet reads the new model's fields, so a null model throws
				// NullReferenceException.
				OnModelSet(value);
				RebindAll();
			}
		}

		public void Apply()
		{
			if (OnApply != null) OnApply(mModel);
			Hide();
		}
		public void Close()
		{
			if (OnClose != null) OnClose(mModel);
			Hide();
		}
		public Action<Data> OnApply { set; get; }
		public Action<Data> OnClose { set; get; }
		public override void OnShow()
		{
			base.OnShow();
			OnApply    = null;
			OnClose    = null;
			// Clearing Email also sets IsValid to false, so a freshly shown form starts invalid.
			Name       = String.Empty;
			Email      = String.Empty;
			Phone      = String.Empty;
		}

		bool IsEmailCorrect(string email)
		{
			return email.Contains("@") && email.Contains(".");
		}

		void OnModelSet(Data model)
		{
			mModel = model;
			Name   = mModel.Name;
			Email  = mModel.Email;
			Phone  = mModel.Phone;
		}

		void OnNameSet(string name)
		{
		}

		void OnEmailSet(string email)
		{
			if (string.IsNullOrEmpty(email))
			{
				IsValid = false;
			}
			else if (IsEmailCorrect(email))
			{
				IsValid = true;
			}
			else
			{
				IsValid = false;
			}
		}

		void OnPhoneSet(string phone)
		{
		}

		public class Data
		{
			public string Name;
			public string Email;
			public string Phone;
		}
	}
}
