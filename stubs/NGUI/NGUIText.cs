// Small stand-in for the part of the NGUI kit's NGUIText that recognises the BBCode tags of label
// text ([rrggbb], [rrggbbaa], [-], [b], [i], [u], [s], [c], [sub], [sup], [url=...] and their
// closing forms), so that a typewriter reveals a tag at once.
internal static class NGUIText
{
	static readonly string[] Styles = { "-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "c", "/c",
		"sub", "/sub", "sup", "/sup", "/url" };

	// Length of the tag that starts at index, or 0 when none starts there.
	internal static int SymbolLength(string text, int index)
	{
		if (text[index] != '[')
		{
			return 0;
		}
		int close = text.IndexOf(']', index + 1);
		if (close < 0)
		{
			return 0;
		}
		string inner = text.Substring(index + 1, close - index - 1);
		bool known = System.Array.IndexOf(Styles, inner) >= 0
			|| (inner.StartsWith("url=") && inner.Length > 4)
			|| ((inner.Length == 6 || inner.Length == 8) && IsHex(inner));
		return known ? close - index + 1 : 0;
	}

	static bool IsHex(string s)
	{
		foreach (char c in s)
		{
			if (!System.Uri.IsHexDigit(c))
			{
				return false;
			}
		}
		return true;
	}
}
