// Stand-in for the AppsFlyer attribution SDK (global static class AppsFlyer): each call is printed to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	public static string CustomerUserID { get; private set; }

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
