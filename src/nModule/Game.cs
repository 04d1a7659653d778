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

		/// <summary>
		/// Progress of the first-run tutorial, as stored in STATE.storage.tutorial (an int).
		/// </summary>
		public enum TutorialState
		{
			NotStarted = 0,
			InProgress = 1,
			Finished = 2
		}
	}
}
