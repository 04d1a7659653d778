/*
 * Store error codes, with UnknownError fixed at 9999 in all three enums.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Store
{
    public enum ListItemErrorType
    {
        UnknownError = 9999,
		DealerNotFound = 1,
		NotAvailable = 2,
    }
}

namespace Server.Generated.Commands.Store
{
    /// <summary>
    /// InvalidPurchaseToken is 1, UnknownSKU is 2 and NotAvailable is 3, though they are declared
    /// in a different order.
    /// </summary>
    public enum PurchaseErrorType
    {
        UnknownError = 9999,
		NotAvailable = 3,
		InvalidPurchaseToken = 1,
		UnknownSKU = 2,
    }
}

namespace Server.Generated.Commands.Store
{
	/// <summary>
	/// Uses the same codes 1 and 2 as PurchaseErrorType, without NotAvailable.
	/// </summary>
	public enum PurchasePKeyErrorType
	{
        UnknownError = 9999,
		UnknownSKU = 2,
		InvalidPurchaseToken = 1,
	}
}
