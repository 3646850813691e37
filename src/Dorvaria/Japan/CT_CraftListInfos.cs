/*
 * Lists craft recipes with their result, buy type and price. CheckCosts says whether the current
 * character can pay a recipe's price, reading balances from the main data in DB_Character.
 */
namespace Dorvaria.Japan
{
	using System;
    using Mosframe;
    using SSL;

    [xUnityObjectTableRow(typeof(CT_CraftListInfos.Row))]
	public class CT_CraftListInfos : CT_Base
	{
        public static CT_CraftListInfos I;

        //-------------------------------------------------------------
        public CT_CraftListInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                return ((Row)(base[Key]));
            }
        }

        //-------------------------------------------------------------
        public bool CheckCosts(long index)
        {
            long amount = 0;
            // Looks the row up through the static I, not this instance.
            Row data = CT_CraftListInfos.I[index];
            switch(data.BuyType)
            {
                case eCraftBuyType.Cash:
                    {
                        // Cash prices may be paid from Dina and Cash together: Dina 100 plus Cash
                        // 50 gives 150, which covers an Amount of 120.
                        amount = DB_Character.O.GetCharacterRefMainData().Dina + 
                            DB_Character.O.GetCharacterRefMainData().Cash;
                    }
                    break;
                case eCraftBuyType.Karma:
                    {
                        amount = DB_Character.O.GetCharacterRefMainData().Karma;
                    }
                    break;
                case eCraftBuyType.Fame:
                    {
                        amount = DB_Character.O.GetCharacterRefMainData().Fame;
                    }
                    break;
            }

            // A BuyType not handled above leaves amount at 0, so such a recipe passes only if its
            // Amount is 0 or less.
            if (amount < data.Amount)
            {
                return false;
            }

            // A balance equal to the price passes.
            return true;
        }

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorLong Index;
            [xLocalization]
            public string Name;
            public eCraftResultType ResultType;
            public eCraftObjectType ObjectType;
            public xXorLong ObjectID;
            public string Thumbnail;
            public xXorLong RewardID;
            public xXorInt CraftID;
            public xXorInt Value;
            public xXorInt Duration;
            public eCraftBuyType BuyType;
            public xXorInt Amount;
            [xLocalization]
            public string Description;
        }
	}
}
