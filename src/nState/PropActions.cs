using UnityEngine;


namespace nState
{
	/// <summary>
	/// Действие с элементом коллекции
	/// </summary>
	public enum PropCollectionAction
	{
		// Элемент был добавлен в коллекцию. В колбэке будет индекс этого элемента
		Added,

		/// <summary>
		/// Элемент будет удален.
		/// 
		/// В колбэке будут передан объект, 
		/// который должен быть удален, приведенный к его 
		/// родному чайлд-типу
		/// </summary>
		WillBeRemoved,

		/// <summary>
		/// Коллекция будет **целиком** удалена
		/// 
		/// В колбэке будет передан объект, 
		/// который ссылается на удаляемую коллекцию
		/// </summary>
		WillBeCleared
	} // enum

	/// <summary>
	/// Действие с элементом свойства
	/// </summary>
	public enum PropItemAction
	{
		/// <summary>
		/// Элемент был установлен
		/// </summary>
		Added,

		/// <summary>
		/// Внутри коллекции элемент будет перемещен
		/// </summary>
		Moved,

		/// <summary>
		/// Элемент будет удален из коллекции свойств
		/// </summary>
		WillBeRemoved
	} // enum

} // namespace
