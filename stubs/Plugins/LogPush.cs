// Stand-in for the LogPush push-notification plug-in. Does no network: the user tags it is given are kept in
// the public dictionary Tags (a later value for a key replaces the earlier one).
using System.Collections.Generic;

public static class LogPush
{
	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

	public static void SetTag(string key, string value)
	{
		Tags[key] = value;
	}
}
