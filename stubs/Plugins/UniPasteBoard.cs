// Stand-in for the UniPasteBoard clipboard plug-in: keeps the text in memory and logs it.
using UnityEngine;

public static class UniPasteBoard
{
	private static string text = "";

	public static void SetClipBoardString(string value)
	{
		text = value ?? "";
		Debug.Log("UniPasteBoard: copied " + text);
	}

	public static string GetClipBoardString()
	{
		return text;
	}
}
