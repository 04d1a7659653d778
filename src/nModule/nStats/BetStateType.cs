/*
 * Byte-backed bet outcome states; CANCELED is 0, so a zeroed byte reads as canceled.
 */
using UnityEngine;

namespace nModule.nStats
{
	public enum BetStateType : byte
	{
		CANCELED,
		WIN_PLAYER,
		WIN_BANKER,
		TIE
	}
}
