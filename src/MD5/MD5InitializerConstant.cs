namespace MD5
{
	/// <summary>
	/// Names four unsigned 32-bit values, A through D; casting a member to uint yields its number.
	/// </summary>
	public enum MD5InitializerConstant : uint
	{
		A = 1732584193u,
		B = 4023233417u,
		C = 2562383102u,
		D = 271733878u
	}
}
