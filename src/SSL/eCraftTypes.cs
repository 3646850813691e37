namespace SSL
{
	/// <summary>
	/// Tabs of the craft list, by what a recipe makes.
	/// </summary>
	public enum eCraftResultType
	{
		Materials = 0,
		Card = 1,
		Item = 2,
		LuckyBox = 3,
		Special = 4
	}

	/// <summary>
	/// What a craft recipe's ObjectID names.
	/// </summary>
	public enum eCraftObjectType
	{
		None = 0,
		CardR = 1,
		ItemR = 2,
		LuckyboxR = 3
	}

	/// <summary>
	/// The currency a recipe costs, numbered as Table.Enumerations.BuyType.
	/// </summary>
	public enum eCraftBuyType
	{
		None = 0,
		Cash = 1,
		Karma = 2,
		Fame = 3
	}

	/// <summary>
	/// Whether a craft material is a card or an item.
	/// </summary>
	public enum eCraftMaterialType
	{
		None = 0,
		Card = 1,
		Item = 2
	}
}
