using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Server.Generated.Payload 
{
	/// <summary>
	/// Тип чата
	/// 
	/// + normal - обычный текст
	/// + ban - вы появились в бане
	/// + kick - ваш текст слишком оскорбителен, вас выгнали
	/// + silence - вы больше не можете писать в чат
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum ChatStatusType
	{
		/// <summary>
		/// обычный текст
		/// </summary>
		[EnumMember(Value = "normal")]
		normal,
		/// <summary>
		/// вы появились в бане
		/// </summary>
		[EnumMember(Value = "ban")]
		ban,
		/// <summary>
		/// ваш текст слишком оскорбителен, вас выгнали
		/// </summary>
		[EnumMember(Value = "kick")]
		kick,
		/// <summary>
		/// вы больше не можете писать в чат
		/// </summary>
		[EnumMember(Value = "silence")]
		silence

	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// Тип игры
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum GameType
	{
		/// <summary>
		/// The EnumMember value is the JSON string. StringEnumConverter reads and writes it, so
		/// renaming a C# member keeps the wire format, but editing Value changes it.
		/// </summary>
		[EnumMember(Value = "baccarat")]
		baccarat,
		/// <summary>
		/// Each wire string must stay unique within the enum, because StringEnumConverter maps one
		/// string to one member.
		/// </summary>
		[EnumMember(Value = "baccarat_private")]
		baccarat_private,
		/// <summary>
		/// These wire strings are snake_case, unlike RoomType's PascalCase names, so the two enums
		/// cannot all be matched by member name; lucky_starz does not equal LuckyStarz even
		/// ignoring case.
		/// </summary>
		[EnumMember(Value = "lucky_starz")]
		lucky_starz

	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// Код языка (аббревиатура)
	/// 
	/// + en - English
	/// + cn - 简体中文
	/// + tw - 繁體中文
	/// + th - ภาษาไทย или Daotrigají
	/// + ru - русский
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum LangCode
	{
		/// <summary>
		/// English
		/// </summary>
		[EnumMember(Value = "en")]
		en,
		/// <summary>
		/// 简体中文
		/// </summary>
		[EnumMember(Value = "cn")]
		cn,
		/// <summary>
		/// 繁體中文
		/// </summary>
		[EnumMember(Value = "tw")]
		tw,
		/// <summary>
		/// ภาษาไทย или Daotrigají
		/// </summary>
		[EnumMember(Value = "th")]
		th,
		/// <summary>
		/// русский
		/// </summary>
		[EnumMember(Value = "ru")]
		ru

	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// Тип лэнгинга
	/// </summary>
	public enum ListItemType
	{
		/// <summary>
		/// The names start with an underscore because a C# identifier cannot start with a digit.
		/// This enum has no StringEnumConverter, so it is written as the number 1 or 2. Zero, the
		/// default value, matches neither member.
		/// </summary>
		_1 = 1,
		_2 = 2

	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// Тип входа
	/// 
	/// + guest - гостевоц вход (без пароля)
	/// + facebook - вход через фейсбук
	/// + wechat - вход через вичат
	/// + password - вход по логину/паролю
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum LoginType
	{
		/// <summary>
		/// гостевоц вход (без пароля)
		/// </summary>
		[EnumMember(Value = "guest")]
		guest,
		/// <summary>
		/// вход через фейсбук
		/// </summary>
		[EnumMember(Value = "facebook")]
		facebook,
		/// <summary>
		/// вход через вичат
		/// </summary>
		[EnumMember(Value = "wechat")]
		wechat,
		/// <summary>
		/// вход по логину/паролю
		/// </summary>
		[EnumMember(Value = "password")]
		password

	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// Размерность покупки
	/// 
	/// + huge - большая акция
	/// + middle - обычная акция
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum PurchaseSize
	{
		/// <summary>
		/// большая акция
		/// </summary>
		[EnumMember(Value = "huge")]
		huge,
		/// <summary>
		/// обычная акция
		/// </summary>
		[EnumMember(Value = "middle")]
		middle

	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// RoomType has no converter attribute, so it is written as its number. The values 0 to 4 are
	/// explicit, so member order does not matter. Autodealing and Tutorial have no GameType string.
	/// </summary>
	public enum RoomType
	{
		Baccarat = 0,
		BaccaratPrivate = 1,
		LuckyStarz = 2,
		Autodealing = 3,
		Tutorial = 4
	}

}
namespace Server.Generated.Payload 
{
	/// <summary>
	/// Источник лэнгинга (где клиент был)
	/// 
	/// + item - пакет
	/// + bundle - набор пакетов (Бандл)
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum StoreItemType
	{
		/// <summary>
		/// пакет
		/// </summary>
		[EnumMember(Value = "item")]
		item,
		/// <summary>
		/// набор пакетов (Бандл)
		/// </summary>
		[EnumMember(Value = "bundle")]
		bundle

	}

}
namespace Server.Generated.Payload.Baccarat 
{
	/// <summary>
	/// Тип ставки, связанной с раздачей
	/// 
	/// + player - ставка на Player
	/// + banker - ставка на Banker
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum DealToType
	{
		/// <summary>
		/// ставка на Player
		/// </summary>
		[EnumMember(Value = "player")]
		player,
		/// <summary>
		/// ставка на Banker
		/// </summary>
		[EnumMember(Value = "banker")]
		banker

	}

}
namespace Server.Generated.Payload.Baccarat 
{
	/// <summary>
	/// Тип победителя
	/// 
	/// + PW - победа Player
	/// + BW - победа Banker
	/// + T - ничья
	/// + C - Сдача конца игры
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum RoundWinnerType
	{
		/// <summary>
		/// победа Player
		/// </summary>
		[EnumMember(Value = "PW")]
		PW,
		/// <summary>
		/// победа Banker
		/// </summary>
		[EnumMember(Value = "BW")]
		BW,
		/// <summary>
		/// ничья
		/// </summary>
		[EnumMember(Value = "T")]
		T,
		/// <summary>
		/// Сдача конца игры
		/// </summary>
		[EnumMember(Value = "C")]
		C

	}

}
namespace Server.Generated.Payload.Baccarat 
{
	/// <summary>
	/// Кто выиграл
	/// 
	/// + player - победил плеер
	/// + banker - победил банкир
	/// + tie - ничья
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]	
	public enum WinnerType
	{
		/// <summary>
		/// победил плеер
		/// </summary>
		[EnumMember(Value = "player")]
		player,
		/// <summary>
		/// победил банкир
		/// </summary>
		[EnumMember(Value = "banker")]
		banker,
		/// <summary>
		/// ничья
		/// </summary>
		[EnumMember(Value = "tie")]
		tie

	}

}
