/*
 * Holds the item table and small helpers for showing items. ITEM_ID lists fixed item IDs. Row
 * carries each item's localized name, images, linked box and buff IDs, use level and sale
 * settings. Lookups go through the typed indexer of the shared instance I. GetThumnail resolves a
 * row from a type and name pair, while GetIconName answers from a fixed list without reading the
 * table.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_ItemInfos.Row))]
    public class CT_ItemInfos : CT_Base
    {
        public static CT_ItemInfos I;

        public class ITEM_ID
        {
            public const int EXP = 1190001;
            public const int KARMA = 1160001;
            public const int KI = 1170001;
            public const int FREE_DINA = 1150001;
            public const int CHARGED_DINA = 1150001;
            public const int FAME = 1180001;
            public const int CARDBOX = 1040001;
            public const int LEVEL = 1190001;
            public const int SOULSTONE = 1130001;
        }

        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt ItemlID;
            [xLocalization]
            public string Name;
            public Table.Enumerations.MaterialType MaterialType;
            public string Atlas;
            public string Thumbnail;
            public string Normal;
            public xXorInt LuckyBoxID;
            public xXorInt ItemBuffID;
            public Table.Enumerations.SkillValueType IntValueType;
            public xXorInt IntValue;
            public xXorInt UseLevel;
            public bool SellFlag;
            public xXorInt SellAmount;
            [xLocalization]
            public string Description;
            public Table.Enumerations.DurationType DurationType;
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }
        //thumnail 정보 ( Material 타입 별로 존재 ) 
        public string GetThumnail(string type,string name)
        {
            // The row key is built by DB_Data.GetDataID from the type and name pair. A missing row
            // is reported through Error with both inputs and gives an empty string rather than
            // null.
            Row q = this[DB_Data.GetDataID(type, name)];
            if (q == null)
            {
                Error("type=" + type, "name=" + name);
                return string.Empty;
            }
            return q.Thumbnail;
        }
        //Icon Image Name을 넘겨줍니다.
        public string GetIconName(string type, string name)
        {
            // Only name decides the result. The names "dina" and "karma" and two item IDs written
            // as strings map to fixed icon names; for example, "1020002" gives "Icon_Cube01". Any
            // other name, including one that differs only in case, returns an empty string.
            switch (name)
            {
                case "dina":
                    return "Icon_Cash";
                case "karma":
                    return "Icon_Karma";
                case "1020001":
                    return "Icon_Cube";
                case "1020002":
                    return "Icon_Cube01";
            }
            return string.Empty;
        }
    }
}
