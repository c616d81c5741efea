/// <summary>
/// Values meaning "not set yet".
/// </summary>
public static class Constants
{
	public const int	INT_INIT	= -1;
	public const float	FLOAT_INIT	= -1f;
}
