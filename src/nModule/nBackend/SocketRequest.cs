using Newtonsoft.Json;
using Server.Generated.Payload;

namespace nModule.nBackend
{
	/// <summary>
	/// TData needs a parameterless constructor. RequestData is readonly, so it can only be assigned
	/// during construction.
	/// </summary>
	public abstract class SocketRequest<TData> : BackendRequest where TData : JsonRequest, new()
	{
		/// <summary>
		/// Параметры запроса
		/// </summary>
		public readonly TData RequestData;
	}
}
