using nModule.nStats;
using nState;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace nModule
{
	/// <summary>
	/// Both static fields are null until they are assigned, so they must be set before first use.
	/// </summary>
	public static class Game
	{
		public static State STATE;
		public static ModuleStats Stats;
	}
}
