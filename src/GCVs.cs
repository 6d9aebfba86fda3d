/// <summary>
/// Game-wide constant values.
/// </summary>
public static class GCVs
{
	/// <summary>
	/// A sink for out arguments whose value the caller does not use.
	/// </summary>
	public static float FLOAT_EMPTY;

	public const int NOTIID_WHEN_STAMINA_IS_FULL = 1001;
}
