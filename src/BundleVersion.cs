/// <summary>
/// The app's version: the code sent to the server and compared with its versions, and the name
/// shown to the player.
/// </summary>
public static class BundleVersion
{
	private const string NAME = "1.0.0";

	/// <summary>
	/// The version code as a number string: the code of the version passed (Applications.appVersion).
	/// </summary>
	public static string GetCode(string tAppVersion)
	{
		return tAppVersion;
	}

	public static string GetName()
	{
		return NAME;
	}
}
