/*
 * Gift send errors by explicit code: UnknownGift is 1, NotEnoughMoney is 2 and UnknownError is
 * 9999.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Gifts
{
    public enum SendErrorType
    {
        UnknownError = 9999,
		NotEnoughMoney = 2,
		UnknownGift = 1,
    }
}
