using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using nCore;
using UnityEngine;

namespace nModule.nApp
{
	/// <summary>
	/// Fills STATE.app: the device strings read once at start, the clock and FPS providers, app
	/// focus (active) and whether a finger or the mouse is down (onTap).
	/// </summary>
	public class ModuleApp : ModuleWithState<nState.State.App>
	{
		private int frames;
		private float fpsTime;
		private int fps;

		protected override void OnRegister()
		{
			BindState(STATE.app);

			state.version = Application.version;
			state.deviceID = SystemInfo.deviceUniqueIdentifier;
			state.deviceModel = SystemInfo.deviceModel;
			state.ipAddress = LocalIpAddress();
			state.timeZone = TimeZoneOffset();
			// Every platform other than iOS counts as Android, as Utilz.GetPlatform says.
			var ios = global::Utilz.GetPlatform() == GamePlatform.IOS;
			state.os = ios ? "iOS" : "Android";
			state.osVersion = SystemInfo.operatingSystem;
			state.store = ios ? "AppleAppStore" : "GooglePlay";
			state.storeCountry = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			state.storeLocale = CultureInfo.CurrentCulture.Name;
			state.connectionType = ConnectionType();
			state.systemMemory = SystemInfo.systemMemorySize;
			state.systemLanguage = Application.systemLanguage.ToString();
			state.advertisingID = string.Empty;
			state.startTimestamp = global::Utilz.TimestampFormat(DateTime.Now);

			// Local time, as Utilz.UnixTimeStampToDateTime gives, so the two can be compared.
			state.pTimeNow.SetProvider(() => DateTime.Now);
			state.pTimestampNow.SetProvider(() => global::Utilz.TimestampFormat(DateTime.Now));
			state.pFpsNow.SetProvider(() => fps);

			fpsTime = Time.unscaledTime;
			// Active, so Update runs.
			Ready(true);
		}

		private void Update()
		{
			frames++;
			var elapsed = Time.unscaledTime - fpsTime;
			if (elapsed >= 1f)
			{
				fps = Mathf.RoundToInt(frames / elapsed);
				frames = 0;
				fpsTime = Time.unscaledTime;
			}

			state.onTap.val = Input.touchCount > 0 || Input.GetMouseButton(0);
		}

		private void OnApplicationPause(bool paused)
		{
			if (state != null)
			{
				state.active.val = !paused;
			}
		}

		private void OnApplicationFocus(bool focus)
		{
			if (state != null)
			{
				state.active.val = focus;
			}
		}

		private static string ConnectionType()
		{
			switch (Application.internetReachability)
			{
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return "wifi";
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					return "mobile";
				default:
					return "none";
			}
		}

		/// <summary>
		/// UTC offset of the device's time zone, e.g. "+03:00".
		/// </summary>
		private static string TimeZoneOffset()
		{
			var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
			return (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
		}

		/// <summary>
		/// First IPv4 address of this machine, or an empty string when there is none.
		/// </summary>
		private static string LocalIpAddress()
		{
			try
			{
				foreach (var address in Dns.GetHostAddresses(Dns.GetHostName()))
				{
					if (address.AddressFamily == AddressFamily.InterNetwork)
					{
						return address.ToString();
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("ModuleApp: no IP address: " + e.Message);
			}

			return string.Empty;
		}
	}
}
