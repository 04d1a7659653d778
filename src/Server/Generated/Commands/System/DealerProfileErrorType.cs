using Newtonsoft.Json;

namespace Server.Generated.Commands.System
{
	/// <summary>
	/// Ошибки получения профайла дилера
	/// 
	/// + UnknownError (9999) - ошибка сервера.
	/// 
	/// Более подробно о причине ошибки (или об её отсутствии) 
	/// можно узнать из поля "info" (см. ответ)
	///
	/// </summary>
	public enum DealerProfileErrorType
	{
		/// <summary>
		/// DealerNotFound is code 1. Details for either code come from the response's info field.
		/// </summary>
		DealerNotFound = 1,
		/// <summary>
		/// Ошибка сервера.
		/// 
		/// Более подробно о причине ошибки (или об её отсутствии) можно узнать из поля "info" (см. ответ)
		/// </summary>
		UnknownError = 9999
	}
}
