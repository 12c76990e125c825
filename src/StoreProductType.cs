	/// <summary>
	/// Distinguishes three product kinds, whose underlying int values default to 0, 1 and 2.
	/// </summary>
	public enum StoreProductType
	{
		NONCONSUMABLE,
		CONSUMABLE,
		SUBSCRIPTION
	}
