/// <summary>
/// The app's version: the code sent to the server and compared with its versions, and the name
/// shown to the player.
/// </summary>
public static class BundleVersion
{
	private const string CODE = "1";
	private const string NAME = "1.0.0";

	/// <summary>
	/// The version code as a number string. The callers pass Applications.appVersion; the code
	/// held here is what is sent.
	/// </summary>
	public static string GetCode(string tAppVersion)
	{
		return CODE;
	}

	public static string GetName()
	{
		return NAME;
	}
}
