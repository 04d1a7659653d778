using Newtonsoft.Json;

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

		/// <summary>
		/// The request data is the body that Send serializes, so every field set on it goes out with cmd.
		/// </summary>
		protected SocketRequest(string cmd) : this(new TData { cmd = cmd })
		{
		}

		private SocketRequest(TData requestData) : base(requestData)
		{
			RequestData = requestData;
		}
	}
}
