/*
 * Raffle-related error codes for six requests. Every enum fixes UnknownError at 9999, and specific
 * failures take explicit small codes from 1, so declaration order does not decide the values.
 * GetActive and GetHistory define only the 9999 code.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.LuckyStarz
{
    public enum GetActiveErrorType
    {
        UnknownError = 9999,
    }
}

namespace Server.Generated.Commands.LuckyStarz
{
    public enum GetHistoryErrorType
    {
        UnknownError = 9999,
    }
}

namespace Server.Generated.Commands.LuckyStarz
{
    public enum GetPlayerRaffleStatErrorType
    {
        UnknownError = 9999,
		PlayerNotFound = 1,
    }
}

namespace Server.Generated.Commands.LuckyStarz
{
    public enum GetRaffleInfoErrorType
    {
        UnknownError = 9999,
		RaffleNotFound = 1,
    }
}

namespace Server.Generated.Commands.LuckyStarz
{
	/// <summary>
	/// Purchase failures span codes 1 to 5; UnknownRaffle is 1 even though it is declared after
	/// NotEnoughTickets, which is 3.
	/// </summary>
	public enum PurchaseTicketsErrorType
	{
		UnknownError = 9999,
		NotEnoughMoney = 2,
		NotEnoughTickets = 3,
		UnknownRaffle = 1,
		NotAllowed = 4,
		PriceChanged = 5,
	}
}

namespace Server.Generated.Commands.LuckyStarz
{
	/// <summary>
	/// Contact-info failures take codes 1 to 3 in declaration order.
	/// </summary>
	public enum SetContactInfoErrorType
	{
		UnknownError = 9999,
		PlayerIdMismatch = 1,
		ErrorSavingToDb = 2,
		RaffleNotEnds = 3,
	}
}
