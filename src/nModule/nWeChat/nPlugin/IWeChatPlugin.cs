using UnityEngine;


namespace nModule.nWeChat.nPlugin
{
	/// <summary>
	/// The results of RequestAccessCode are registered through OnGetAuthCodeOk or
	/// OnGetAuthCodeError. LoginFinishedOnce passes an error code and a description.
	/// </summary>
	public interface IWeChatPlugin
	{
		/// <summary>
		/// Выполняется после завершенного входа.
		/// Аргументы: код ошибки, описание ошибки
		/// </summary>
		event System.Action<string, string> LoginFinishedOnce;

		/// <summary>
		/// Инициализирует внешний плагин
		/// </summary>
		void Init(string appId);

		/// <summary>
		/// Делает запрос авторизации
		/// </summary>
		void RequestAccessCode();

		/// <summary>
		/// Показывает, установлен ли Wechat
		/// </summary>
		bool IsWeChatInstalled { get; }
		/// <summary>
		/// This property is read-only like IsWeChatInstalled, so no setter is part of the contract.
		/// </summary>
		string WeChatInstallUrl{ get; }

		/// <summary>
		/// Регистрирует положительный результат запроса
		/// </summary>
		/// <param name="accessCode">Код доступа</param>
		void OnGetAuthCodeOk(string accessCode);

		/// <summary>
		/// Регистрирует отрицательный результат запроса
		/// </summary>
		/// <param name="errorCode">Код ошибки, которая была получена</param>
		void OnGetAuthCodeError(string errorCode);
	}
}
