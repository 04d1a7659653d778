using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Lobby
{
	/// <summary>
	/// Создание приватной комнаты
	/// </summary>
	public enum CreatePrivateRoomErrorType
	{
        /// <summary>
        /// The specific codes run from 1 to 3, and 9999 stays the catch-all.
        /// </summary>
        UnknownError = 9999,
		PlayerAlreadyHasActivePrivateRoom = 2,
		IncorrectSpaceCommandIsAllowedOnlyInTheLobby = 3,
        NoPrivateKeyOrPrivateKeyExpired = 1,
	}
}

namespace Server.Generated.Commands.Lobby
{
	/// <summary>
	/// Вход в текущую комнату за игровой стол
	/// </summary>
	public enum RoomEnterErrorType
	{
        /// <summary>
        /// NeedPassword (3) and PasswordIncorrect (4) are separate codes: a missing password versus
        /// a wrong one.
        /// </summary>
        UnknownError = 9999,
		RoomIsFull = 2,
		NeedPassword = 3,
		PasswordIncorrect = 4,
        RoomNotExists = 1,
	}
}
