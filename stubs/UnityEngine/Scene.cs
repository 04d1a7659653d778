// Stand-in for UnityEngine.SceneManagement: the one scene the host builds.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		/// <summary>The root objects in the scene's order, without those kept by DontDestroyOnLoad.</summary>
		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Loop.Roots())
			{
				if (!go.dontDestroy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene();
	}
}
