namespace nModule.nWeChat.nPlugin
{
	/// <summary>
	/// Result codes of a WeChat request, as the plugin reports them (the number as a string, "0"
	/// for success).
	/// </summary>
	public enum ErrCode
	{
		ERR_OK = 0,
		ERR_COMM = -1,
		ERR_USER_CANCEL = -2,
		ERR_SENT_FAILED = -3,
		ERR_AUTH_DENIED = -4,
		ERR_UNSUPPORT = -5,
		ERR_BAN = -6
	}
}
