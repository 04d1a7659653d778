/*
 * Five bet kinds numbered 0 to 4 in declaration order, with WIN_PLAYER first.
 */
using UnityEngine;

namespace nModule.nStats
{
	public enum BetType
	{
		WIN_PLAYER,
		WIN_BANKER,
		TIE,
		PAIR_PLAYER,
		PAIR_BANKER
	}
}
