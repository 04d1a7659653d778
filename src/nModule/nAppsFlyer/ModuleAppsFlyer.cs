using nCore;
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nAppsFlyer
{
	/// <summary>
	/// Fills STATE.appsFlyer over the AppsFlyer SDK: the events helper, the user ID setter, and the
	/// conversion data when the SDK reports it.
	/// </summary>
	public class ModuleAppsFlyer : ModuleWithState<nState.State.AppsFlyer>
	{
		/// <summary>
		/// Logs every event sent (AppsFlyerEvents' trace).
		/// </summary>
		public bool trace;
		public string devKey = string.Empty;

		protected override void OnRegister()
		{
			BindState(STATE.appsFlyer);

			state.events = new AppsFlyerEvents(STATE, trace);
			state.actionSetUserID = AppsFlyer.setCustomerUserID;
			AppsFlyer.init(devKey, name);

			// Active, so the SDK's callback messages reach it.
			Ready(true);
		}

		/// <summary>
		/// The SDK's conversion-data callback: a JSON object with the ConversionData keys. Until
		/// it comes, conversionData keeps its "Organic" default.
		/// </summary>
		public void didReceiveConversionData(string json)
		{
			var data = JsonConvert.DeserializeObject<nState.State.ConversionData>(json);
			if (data == null)
			{
				Debug.LogWarning("AppsFlyer: empty conversion data");
				return;
			}

			state.conversionData.val = data;
			if (STATE.deltaDna.Session != null)
			{
				STATE.deltaDna.Session.GotConversionData();
			}
			state.events.SendOnConversionData();
		}
	}
}
