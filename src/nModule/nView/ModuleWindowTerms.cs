using nState;
using UnityEngine.UI;

namespace nModule.nView
{
	/// <summary>
	/// First-run terms screen. Accepting hides it; ModuleConnection waits for that to connect.
	/// </summary>
	public class ModuleWindowTerms : ModuleVisible<State.View.Window.Terms>
	{
		public Text txtTerms;
		public Button btnAccept;

		protected override void OnRegister()
		{
			BindState(STATE.VIEW.WINDOW.terms);

			btnAccept.onClick.AddListener(HideView);
			state.visible.Watch(visible =>
			{
				if (visible)
				{
					// The same platform key as PopupApi.ShowTermsConditionsBaccarat.
					txtTerms.text = STATE.localization.actionGetText("TXT_TERMS_" + global::Utilz.GetPlatform());
				}
			});

			Ready(false);
		}
	}
}
