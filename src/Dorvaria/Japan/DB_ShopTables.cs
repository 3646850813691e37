namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow (typeof(DB_Shop.Row))]
    public class DB_PopShop : DB_Shop
    {
		public static DB_PopShop I = null;

		/// <summary>
		/// Hides the base indexer with a casting one, so code holding a base-typed reference uses
		/// the base indexer instead. A stored row of another type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		new public DB_Shop.Row this[long Key]
		{
			get => (DB_Shop.Row)base[Key];
		}

		protected override void Awake ()
        {
            base.Awake();
	
            if(I == null) I = this;
        }
    }

	[Mosframe.xUnityObjectTableRow (typeof(DB_Purchasehistory.Row))]
	public class DB_Purchasehistory : DB_Base
	{
		public class TYPE
        {

        }

		/// <summary>
		/// One purchase record. Created and Modified stay at DateTime.MinValue until they are set.
		/// </summary>
		[System.Serializable]
		public class Row : DB_Base.Row
		{
			/// <summary>
			/// Attribute block built either from a JSON string or from parsed xJsonData; the Row
			/// default passes string.Empty.
			/// </summary>
			[System.Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                public string Name = string.Empty;
                public int Count = 0;
                public int PlusCount = 0;
                
                public Mosframe.xXorString ItemType = string.Empty;
                public Mosframe.xXorString ItemName = string.Empty;
                public Mosframe.xXorInt Price = 0;
            
                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(Mosframe.xJsonData JsonData) : base(JsonData) { }
            }

			public Mosframe.xXorLong MID = 0;
			public Mosframe.xXorString Type = string.Empty;
			public Mosframe.xXorString Name = string.Empty;
			public Mosframe.xXorString LPARAM = string.Empty;
			public Mosframe.xXorString SPARAM = string.Empty;
			public Attributes Attribute = new Attributes(string.Empty);
			public System.DateTime Created = System.DateTime.MinValue;
			public System.DateTime Modified = System.DateTime.MinValue;

		}

		public static DB_Purchasehistory I = null;
		public Mosframe.xXorInt AllCount = 0;

		new public DB_Purchasehistory.Row this[long Key]
		{
			get => (DB_Purchasehistory.Row)base[Key];
		}

		protected override void Awake ()
        {
            base.Awake();
	
            if(I == null) I = this;
        }


	}


	/// <summary>
	/// Same shape as DB_PopShop, but with its own I, so each shop table keeps a separate singleton.
	/// </summary>
	[Mosframe.xUnityObjectTableRow (typeof(DB_Shop.Row))]
    public class DB_SoulstoneShop : DB_Shop
    {
		public static DB_SoulstoneShop I = null;

		new public DB_Shop.Row this[long Key]
		{
			get => (DB_Shop.Row)base[Key];
		}

		protected override void Awake ()
        {
            base.Awake();
	
            if(I == null) I = this;
        }
    }
}
