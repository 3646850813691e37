namespace Dorvaria.Japan
{
	/// <summary>
	/// Card grade values as CT_CardInfos.Row.Grade holds them (InventoryData.GetRare): 0 none,
	/// then 1 to 6 from the commonest; SR (3) is the grade from which gacha and sale screens treat
	/// a card as rare.
	/// </summary>
	public static class CT_CardInfo
	{
		public enum GradeType
		{
			None = 0,
			N = 1,
			R = 2,
			SR = 3,
			SSR = 4,
			UR = 5,
			LR = 6,
		}
	}
}
