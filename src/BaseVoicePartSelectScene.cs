/// <summary>
/// States of the voice part select screen that the album reads back from Applications.iState.
/// </summary>
public static class BaseVoicePartSelectScene
{
	public enum eState
	{
		SPECIAL_OPEN = Applications.eApp.ADV,	// back from a special scenario: open the special page
	};
}
