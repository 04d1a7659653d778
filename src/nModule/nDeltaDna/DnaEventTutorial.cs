/*
 * Each method builds one named DeltaDNA GameEvent and hands it to the inherited Send, so every
 * event here is dropped the same way when analytics is off for the player; only RewardReceived
 * carries a parameter.
 */
using DeltaDNA;

namespace nModule.nDeltaDna
{
	/// <summary>
	/// Sends the tutorial progress events, one per step the tutorial dialog reports.
	/// </summary>
	public class DnaEventTutorial : DnaEvent
	{
		public void Started()
		{
			Send(new GameEvent("tutorialStarted"));
		}

		public void Skipped()
		{
			Send(new GameEvent("tutorialSkipped"));
		}

		public void RoomEntered()
		{
			Send(new GameEvent("tutorialRoomEntered"));
		}

		public void BetMade()
		{
			Send(new GameEvent("tutorialBetMade"));
		}

		public void GiftSent()
		{
			Send(new GameEvent("tutorialGiftSent"));
		}

		public void ChatSent()
		{
			Send(new GameEvent("tutorialChatSent"));
		}

		public void DiamondsReceived()
		{
			Send(new GameEvent("tutorialDiamondsReceived"));
		}

		public void RewardReceived(int diamonds)
		{
			// AddParam always adds the amount, so a reward of 0 is still sent as
			// diamondRewardAmount 0; AddNotEmptyInt would have left it out.
			Send(new GameEvent("tutorialRewardReceived")
				.AddParam("diamondRewardAmount", diamonds));
		}

		public void OnFinished()
		{
			Send(new GameEvent("tutorialFinished"));
		}

		public void OnNameChanged()
		{
			Send(new GameEvent("tutorialNameChanged"));
		}
	}
}
