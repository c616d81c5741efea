/// <summary>
/// Network values.
/// </summary>
public static class NetDefine
{
	/// <summary>The code of a request that succeeded (BaseReceiver.eErrorType.OK)</summary>
	public const int iHTTP_STATUS_OK = 200;
}
