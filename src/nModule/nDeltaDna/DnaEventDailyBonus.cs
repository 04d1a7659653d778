using DeltaDNA;

namespace nModule.nDeltaDna
{
	/// <summary>
	/// Sends the outcome of a daily bonus claim.
	/// </summary>
	public class DnaEventDailyBonus : DnaEvent
	{
		public void CollectSuccess()
		{
			Send(new GameEvent("dailyBonusCollectSuccess"));
		}

		public void CollectFail()
		{
			Send(new GameEvent("dailyBonusCollectFail"));
		}
	}
}
