/*
 * Builds remote and local asset bundle locations from the running platform's folder name; the
 * loading coroutines only wait one frame and CleanUp does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace nCore.Bundles
{
	public class BundlesManager
	{
		public IEnumerator LoadManifest()
		{
			yield return null;
		}

		public IEnumerator LoadBundle(string bundleName)
		{
			yield return null;
		}

		public IEnumerator LoadModule(string moduleName, string moduleBundle, Action<GameObject> callback)
		{
			yield return null;
		}

		public void CleanUp()
		{
		}
		
		public static string GetAwsPath()
		{
			var path = "https://bundles.example/game-unity/AssetBundles/" + GetPlatform();
			return path;
		}

		public static string GetLocalPath()
		{
			var path = Application.dataPath;
			// Cuts the data path at its last slash, e.g. /Game/Game_Data gives
			// /Game/AssetBundles/Windows.
			path = path.Substring(0, path.LastIndexOf('/')) + "/AssetBundles/" + GetPlatform();
			return path;
		}

		public static string GetPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				case RuntimePlatform.WebGLPlayer:
					return "WebGL";
				case RuntimePlatform.WindowsPlayer:
					return "Windows";
				case RuntimePlatform.OSXPlayer:
					return "OSX";
			}

			// Other platforms get null, which string concatenation treats as empty, so both paths
			// then end in the AssetBundles folder itself.
			Debug.LogError("Can't build asset bundles for that platform.");
			return null;
		}
	}
}
