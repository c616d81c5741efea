/// <summary>
/// On-screen debug output; written to the log.
/// </summary>
public static class DebugScreen
{
	public static void Out(string tMessage)
	{
		Debug.Log(tMessage);
	}
}
