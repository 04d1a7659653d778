// Stand-in for the UniqueID device-id plug-in: answers the engine's device identifier.
using UnityEngine;

public static class UniqueID
{
	public static string generateDeviceUniqueIdentifier()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
