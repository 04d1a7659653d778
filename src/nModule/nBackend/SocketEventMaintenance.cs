/*
 * Handles System.maintenance and shows a maintenance popup whose text depends on the current app
 * time. The start is converted through Utilz.UnixTimeStampToDateTime, and the duration is added as
 * seconds to give the end time. Before the start, the popup counts down. Between start and end, it
 * shows an updating notice. Once the end has passed, no popup is shown.
 */
using UnityEngine;
using nState;
using System;
using nModule.nView.nPopups;

namespace nModule.nBackend
{
	public class JsonEventMaintenance : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public int start { get; set; }
	
		[Newtonsoft.Json.JsonProperty]
		public int duration { get; set; }	
	}

	//________________________________________________________________________________________________________
	//
	public class SocketEventMaintenance : SocketResponse<JsonEventMaintenance>
	{
		public override string Command { get { return "System.maintenance"; } }
		
		public override void Process(string json)
		{
			base.Process(json);

			DateTime timeStart = Utilz.UnixTimeStampToDateTime(ResponseData.start);
			TimeSpan timeFromStart = Utilz.UnixTimeStampToDateTime(ResponseData.start) - Game.STATE.app.pTimeNow.val;
			DateTime timeEnd = Utilz.UnixTimeStampToDateTime(ResponseData.start).AddSeconds(ResponseData.duration);

			Func<string, string> localTxt = Game.STATE.localization.actionGetText;
			
			Vector2 size = new Vector2 (1000, 700);
			String txt = String.Empty;

			//Maintenance message
			if (timeFromStart.Ticks > 0)
			{
				String timeStr = " ";
				// Whole hours are truncated. A start 90 minutes away gives TotalHours of 1.5, so
				// the text is "1" plus TxtMoreHours. A start 40 minutes away uses TxtLessHour
				// alone.
				timeStr += (timeFromStart.TotalHours >= 1) ? (int)timeFromStart.TotalHours + " " + localTxt("TxtMoreHours") : localTxt("TxtLessHour");

				txt = localTxt("TxtMaintenanceWait1") + timeStr + ",  " + localTxt("TxtMaintenanceWait2");
			}
			else
			{
				// This branch runs only when the start is now or already past. The updating text
				// shows, in a larger 1100 by 800 popup, while the current time is still before
				// start plus duration.
				if (Game.STATE.app.pTimeNow.val.Ticks > timeFromStart.Ticks && Game.STATE.app.pTimeNow.val.Ticks < timeEnd.Ticks)
				{
					txt  = localTxt("TxtMaintenanceUpdating");
					size = new Vector2 (1100, 800);
				}
				else if (timeFromStart.Ticks <= 0)
				{
					// Past the end time, the event is logged as a warning and the method returns
					// before any popup opens.
					Debug.LogWarning("Maintenance: Message time outdated. " + timeStart  + ", current: " + Game.STATE.app.pTimeNow.val);
					return; //skip dialog
				}
			}

			PopupApi.ShowMaintenence(txt, size);
		}
	}
}
