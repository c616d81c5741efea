/// <summary>
/// Ending ids in a character's clear_id list (1 happy, 2 normal, 3 bad, 4 special).
/// </summary>
public enum CHAR_CLEAR_TYPE
{
	TRUE	= 1,	// happy end
	NORMAL	= 2,	// normal end
}
