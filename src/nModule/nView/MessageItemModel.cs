/*
 * Pairs a scene object with the message type it displays, so PanelMessages can switch messages by
 * type.
 */
namespace nModule.nView
{
	using UnityEngine;
	using System;

	[Serializable]
	public class MessageItemModel
	{
		public GameObject Item;
		public Types Type;

		public enum Types
		{
			WAIT_FOR_NEXT_ROUND,
			WAIT_FOR_CARD,
			SHUFFLING_CARDS,
			BET_TIME,
			WIN_PLAYER,
			WIN_BANKER,
			WIN_TIE,
			LOSE_PLAYER,
			LOSE_BANKER,
			LOSE_TIE,
			NO_BETS_PLAYER,
			NO_BETS_BANKER,
			NO_BETS_TIE
		}
	}
}
