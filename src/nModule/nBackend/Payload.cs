/*
 * Declares the JSON shapes exchanged with the backend as classes nested in Payload: device and
 * login data, rooms and dealers, hands, bets and results, chat, purses, gifts, store items and
 * leaderboards. Newtonsoft.Json maps each member by its own name, so renaming one changes the key
 * it binds to. Event types nest these; JsonEventBaccaratBetResult, for example, holds BetState,
 * BetResult and Purse. HandsState and BaccaratRoom fill in nested objects in their constructors,
 * so readers find those objects non-null when the JSON leaves them out.
 */
using System.Collections.Generic;

namespace nModule.nBackend
{
    /// <summary>
    /// Payload declares no members of its own; code names these types as Payload.Name, and several
    /// of them nest one another, e.g. Player holds a Purse.
    /// </summary>
    public class Payload
    {
        /// <summary>
        /// Describes the device and install; every member is a string, so timestamps, the timezone
        /// offset and versions travel as text and must be parsed by whoever reads them.
        /// </summary>
        public class DeviceData
        {
            [Newtonsoft.Json.JsonProperty]
            public string device_id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string created_at { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string first_session_at { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string last_synced_at { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string ip { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string advertising_id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string analytic_uid { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string gamecenter_uid { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string push_token { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string device_tzoffset { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string device_model { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string os { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string os_version { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string store { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string store_country { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string store_locale { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string language { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string app_ver { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string connection_type { get; set; }
        }

        /// <summary>
        /// One flat login body holding fields for several credential kinds side by side; type is
        /// free text, and under Newtonsoft's default settings members left null are still written
        /// as null.
        /// </summary>
        public class LoginData
        {
            [Newtonsoft.Json.JsonProperty]
            public string type { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string facebookToken { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string loginName { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string password { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string weChatToken { get; set; }
        }

        /// <summary>
        /// A bonus amount as a Purse plus repeatEvery and availableUntil, two int timing values
        /// whose units this class does not fix.
        /// </summary>
        public class BonusStatus
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.Purse bonus { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int repeatEvery { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int availableUntil { get; set; }
        }

        /// <summary>
        /// Two separate Purse amounts, daily and additional; either stays null when its key is
        /// missing.
        /// </summary>
        public class DailyBonus
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.Purse daily { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.Purse additional { get; set; }
        }

        /// <summary>
        /// Rooms grouped by game kind; each array stays null when its key is missing, so readers
        /// must check before iterating. luckyStarz uses Server.Generated.Payload.LuckyStarz.Room,
        /// so its shape is defined outside Payload.
        /// </summary>
        public class RoomList
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.BaccaratRoom[] baccarat { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.BaccaratPrivateRoom[] baccaratPrivate { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Server.Generated.Payload.LuckyStarz.Room[] luckyStarz { get; set; }
        }

        /// <summary>
        /// Dealer profile; the gameStats handler copies name, dealerId, thumbnailUrl, facebookUrl
        /// and instagramUrl into broadcaster state. description is a string-to-string map, not a
        /// single text.
        /// </summary>
        public class BaccaratDealer
        {
            [Newtonsoft.Json.JsonProperty]
            public string photoUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string thumbnailUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string name { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string dealerId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string facebookUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string instagramUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string lang { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Dictionary<string, string> description { get; set; }
        }

        /// <summary>
        /// One live Baccarat room with its stream, active flag, int start and end times, dealer and
        /// top fans.
        /// </summary>
        public class BaccaratRoom
        {
            [Newtonsoft.Json.JsonProperty]
            public string roomId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string streamUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public bool isActive { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int startTime { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int endTime { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.BaccaratDealer dealer { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.DealerFan[] topFans { get; set; }

            /// <summary>
            /// roomType has no JsonProperty attribute, but as a public field it is still read and
            /// written under Newtonsoft's default opt-out member serialization.
            /// </summary>
            public Payload.RoomTypes roomType;

            /// <summary>
            /// Creating dealer here means a room parsed from JSON without a dealer key still has a
            /// non-null, empty dealer; an explicit null in the JSON still sets it to null.
            /// </summary>
            public BaccaratRoom()
            {
                dealer = new Payload.BaccaratDealer();
            }
        }

        /// <summary>
        /// A private room with the string roomId that BaccaratRoom also has, plus a separate int
        /// privateRoomId.
        /// </summary>
        public class BaccaratPrivateRoom
        {
            [Newtonsoft.Json.JsonProperty]
            public string roomId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int privateRoomId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int startTime { get; set; }
        }

        /// <summary>
        /// Without a string enum converter, Newtonsoft writes these as ints in declaration order,
        /// Baccarat 0 through LuckyStarz 4, so inserting or reordering members changes the numbers.
        /// </summary>
        public enum RoomTypes
        {
            Baccarat,
            Tutorial,
            Private,
            Autodealing,
            LuckyStarz,
        }

        /// <summary>
        /// One side's cards as string codes and its point total; cards is null and points 0 until
        /// set.
        /// </summary>
        public class Hand
        {
            [Newtonsoft.Json.JsonProperty]
            public string[] cards { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int points { get; set; }
        }

        public class HandsState
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.Hand player { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.Hand banker { get; set; }

            /// <summary>
            /// Both hands start non-null, so a HandsState parsed without player or banker, or built
            /// empty by the deal and start handlers, reads as points 0 without null checks.
            /// </summary>
            public HandsState()
            {
                player = new Payload.Hand();
                banker = new Payload.Hand();
            }
        }

        /// <summary>
        /// Uses a public field, not a property; Newtonsoft binds both the same way.
        /// </summary>
        public class GameStats
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.RoundResult[] rounds;
        }

        /// <summary>
        /// winner is free text here, not an enum; playerPair and bankerPair read false when
        /// missing.
        /// </summary>
        public class RoundResult
        {
            [Newtonsoft.Json.JsonProperty]
            public string roundId;

            [Newtonsoft.Json.JsonProperty]
            public string winner;

            [Newtonsoft.Json.JsonProperty]
            public bool playerPair;

            [Newtonsoft.Json.JsonProperty]
            public bool bankerPair;
        }

        /// <summary>
        /// One int amount per Baccarat bet spot; a spot with no bet reads 0.
        /// </summary>
        public class BetState
        {
            [Newtonsoft.Json.JsonProperty]
            public int playerWin { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int bankerWin { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int tie { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int playerPair { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int bankerPair { get; set; }
        }

        /// <summary>
        /// The bet and win totals of a round; the betResult handler stores win as the last win
        /// amount.
        /// </summary>
        public class BetResult
        {
            [Newtonsoft.Json.JsonProperty]
            public int bet { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int win { get; set; }
        }

        /// <summary>
        /// A player's bets per spot, identified by playerId, with that player's int win.
        /// </summary>
        public class PlayerBetResult
        {
            [Newtonsoft.Json.JsonProperty]
            public string playerId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.BetState bet { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int win { get; set; }
        }

        /// <summary>
        /// Sender identity inside a chat message.
        /// </summary>
        public class ChatPerson
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string nickname { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string leagueId { get; set; }
        }

        /// <summary>
        /// from is a full ChatPerson, while to is a plain string.
        /// </summary>
        public class ChatMessage
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.ChatPerson from { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string to { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string text { get; set; }
        }

        /// <summary>
        /// Player id, nickname and current Purse.
        /// </summary>
        public class Player
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string nickname { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.Purse purse { get; set; }
        }

        /// <summary>
        /// Chip and diamond balances as long; the betResult handler passes one to the profile's
        /// UpdatePurse.
        /// </summary>
        public class Purse
        {
            [Newtonsoft.Json.JsonProperty]
            public long chips { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long diamonds { get; set; }
        }

        /// <summary>
        /// A gift with an int count and per-gift diamonds; GiftDescription below has the same shape
        /// without count.
        /// </summary>
        public class Gift
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int count { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int diamonds { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.GiftView view { get; set; }
        }

        public class GiftView
        {
            [Newtonsoft.Json.JsonProperty]
            public string smallImg { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string mediumImg { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string profileImg { get; set; }
        }

        public class GiftDescription
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int diamonds { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.GiftView view { get; set; }
        }

        /// <summary>
        /// JsonProperty without a name keeps each member's name as its key, so NumberId is written
        /// with that exact casing, unlike the lowercase keys around it.
        /// </summary>
        public class Profile
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string nickname { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string avatarUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string leagueId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int NumberId { get; set; }
        }

        /// <summary>
        /// Store entry pairing an itemId with a Purse and its descriptive StoreItemData.
        /// </summary>
        public class StoreItem
        {
            [Newtonsoft.Json.JsonProperty]
            public string itemId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.Purse purse { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.StoreItemData data { get; set; }
        }

        /// <summary>
        /// Store entry with an int duration and an sku instead of a Purse.
        /// </summary>
        public class PKeyStoreItem
        {
            [Newtonsoft.Json.JsonProperty]
            public string itemId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int duration { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string sku { get; set; }
        }

        /// <summary>
        /// Uses snake_case keys, unlike most payloads; totals and bonus_percent are ints, and
        /// best_value and most_popular are two bool flags.
        /// </summary>
        public class StoreItemData
        {
            [Newtonsoft.Json.JsonProperty]
            public string sku { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string name { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string description { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string type_id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int diamonds_total { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int chips_total { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public int bonus_percent { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public bool best_value { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public bool most_popular { get; set; }
        }

        /// <summary>
        /// Public fields pairing a real-money amount with virtual currency.
        /// </summary>
        public class ProductsSpent
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.RealCurrency realCurrency;

            [Newtonsoft.Json.JsonProperty]
            public Payload.VirtualCurrencies virtualCurrencies;
        }

        /// <summary>
        /// realCurrencyAmount is a long paired with a currency type string; this class does not fix
        /// the unit of the amount.
        /// </summary>
        public class RealCurrency
        {
            [Newtonsoft.Json.JsonProperty]
            public long realCurrencyAmount { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string realCurrencyType { get; set; }
        }

        /// <summary>
        /// Wraps a single VirtualCurrency object, not a collection.
        /// </summary>
        public class VirtualCurrencies
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.VirtualCurrency virtualCurrency { get; set; }
        }

        public class VirtualCurrency
        {
            [Newtonsoft.Json.JsonProperty]
            public long virtualCurrencyAmount { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string virtualCurrencyName { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string virtualCurrencyType { get; set; }
        }

        /// <summary>
        /// Long totals for bets, wins and gifts, with the largest single gift as a full Gift.
        /// </summary>
        public class BaccaratStats
        {
            [Newtonsoft.Json.JsonProperty]
            public long betTotalCount { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long betTotalChips { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long maxBet { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long winTotalCount { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long winTotalChips { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long maxWin { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long giftCount { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long giftDiamonds { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.Gift maxGift { get; set; }
        }

        /// <summary>
        /// League band with long score bounds; betRange is a long array whose length this class
        /// does not fix.
        /// </summary>
        public class LeaderBoardLeague
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string name { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long minScore { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long maxScore { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long[] betRange { get; set; }
        }

        /// <summary>
        /// One leaderboard row with long rank, score, and totals for bet chips and gift diamonds.
        /// </summary>
        public class LeaderBoardEntry
        {
            [Newtonsoft.Json.JsonProperty]
            public string playerId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string avatarUrl { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string nickname { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long rank { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long score { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long totalBetChips { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long totalGiftDiamonds { get; set; }
        }

        /// <summary>
        /// Fields, not properties, as in GameStats; topFans in BaccaratRoom holds these.
        /// </summary>
        public class DealerFan
        {
            [Newtonsoft.Json.JsonProperty]
            public string playerId;

            [Newtonsoft.Json.JsonProperty]
            public string avatarUrl;
        }

        /// <summary>
        /// Start time, end time and data are plain strings; the reader has to parse them.
        /// </summary>
        public class Announcement
        {
            [Newtonsoft.Json.JsonProperty]
            public string id { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string startTime { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string endTime { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string title { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string btnTitle { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string img { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public string data { get; set; }
        }

        /// <summary>
        /// A profile paired with a long win amount.
        /// </summary>
        public class ChipsWinner
        {
            [Newtonsoft.Json.JsonProperty]
            public Payload.Profile player { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long win { get; set; }
        }

        /// <summary>
        /// Chips and diamonds added in one update, tagged with an updateId string.
        /// </summary>
        public class BalanceUpdate
        {
            [Newtonsoft.Json.JsonProperty]
            public string updateId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long chipsAdded { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public long diamondsAdded { get; set; }
        }

        /// <summary>
        /// A ChatMessage tagged with a playerId.
        /// </summary>
        public class PlayerChatMessage
        {
            [Newtonsoft.Json.JsonProperty]
            public string playerId { get; set; }

            [Newtonsoft.Json.JsonProperty]
            public Payload.ChatMessage message { get; set; }
        }
    }
}
