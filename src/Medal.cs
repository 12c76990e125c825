/// <summary>
/// Indexes into Planet.medals.
/// </summary>
public static class Medal {
	public const int HONOUR = 0;
}
