// Stand-in for the AppsFlyer attribution SDK (global static class AppsFlyer): each call is printed to the log, nothing is sent; init hands the conversion data to the callback object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	public static string CustomerUserID { get; private set; }

	/// <summary>
	/// The conversion data init reports (JSON with the SDK's keys): an organic install unless a test sets another.
	/// </summary>
	public static string StandInConversionData = "{\"af_status\":\"Organic\",\"af_message\":\"organic install\"}";

	/// <summary>
	/// Starts tracking; the conversion data goes to didReceiveConversionData of the object named callbackObject.
	/// </summary>
	public static void init(string devKey, string callbackObject)
	{
		Debug.Log("AppsFlyer init " + callbackObject);
		foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
		{
			var callback = behaviour.GetType().GetMethod("didReceiveConversionData");
			if (behaviour.gameObject.name == callbackObject && callback != null)
			{
				callback.Invoke(behaviour, new object[] { StandInConversionData });
			}
		}
	}

	public static void setCustomerUserID(string id)
	{
		CustomerUserID = id;
		Debug.Log("AppsFlyer setCustomerUserID " + id);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Debug.Log("AppsFlyer trackRichEvent " + eventName + " " + Format(eventValues));
	}

	public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
	{
		Debug.Log("AppsFlyer validateReceipt price=" + price + " currency=" + currency + " data=" + purchaseData + " " + Format(extraParams));
	}

	private static string Format(Dictionary<string, string> values)
	{
		if (values == null)
		{
			return "{}";
		}
		return "{" + string.Join(", ", values.Select(kv => kv.Key + ": " + kv.Value)) + "}";
	}
}
