using UnityEngine;
using UnityEngine.SceneManagement;

namespace nCore
{
	public class ModuleProxy : MonoBehaviour
	{
		/// <summary>
		/// Lower values load first; modules with the same value load together.
		/// </summary>
		public int autoloadPriority;
		public string variant = string.Empty;
		public bool autoload = true;

		public bool embeded = true;
		/// <summary>
		/// Must be set and must carry a Module component, or the module is skipped or loading fails.
		/// </summary>
		public GameObject embededPrefab;

		public string moduleName = string.Empty;
		public string moduleBundle = string.Empty;
		public string modulePrefab = string.Empty;
	}
}
