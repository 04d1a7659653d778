// Stand-in for UnityEngine.SceneManagement: the one scene the host builds.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => "Main";
		public bool isLoaded => true;
		public int buildIndex => 0;
		public bool IsValid() => true;
		public int rootCount => GetRootGameObjects().Length;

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
		public static int sceneCount => 1;
	}
}
