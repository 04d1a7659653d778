/*
 * Plain data holder for one chat entry: sender, text, kind flags, VIP and league images, gift and
 * tip details, and an optional Bet. Purchase is a separate nested record of a chip or diamond
 * purchase by a player.
 */
using UnityEngine;

namespace nModule.nView
{
	public class ChatMessageData
	{
		public class Purchase
		{
			public string playerId;
			public string playerNickname;
			public string playerLeagueId;
			public int chips;
			public int diamonds;
			public bool isHuge;
			public bool isMiddle;
		}

		public class Bet
		{
			public string playerID;
			public bool isWin;
			public int chipsTie;
			public int chipsPlayer;
			public int chipsBanker;
		}

		public string nickname;
		public string playerID;
		public string msg;
		public bool isSystem;
		public bool isPlayer;
		public bool isIcon;
		public bool isGift;
		public bool isHuge;
		public bool isMiddle;
		public int giftsCount;
		public Sprite imgVipBg;
		public Sprite imgVipCrown;
		public Texture2D imgIcon;
		public Texture2D imgLeague;
		public string giftID;
		public bool isTip;
		public string tipReceiver;
		public Bet bet;
	}
}
