namespace Dorvaria.Japan
{
	using System;
    using Mosframe;
    using SSL;

    [xUnityObjectTableRow(typeof(CT_CollectionListInfos.Row))]
	public class CT_CollectionListInfos : CT_Base
	{
        public static CT_CollectionListInfos I;

        //-------------------------------------------------------------
        public CT_CollectionListInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                // Only the first instance to wake claims I, so a duplicate never replaces the
                // table others already use.
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                // A base row of a different type would make this cast throw.
                return ((Row)(base[Key]));
            }
        }

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt IDX;
            [xTableLink(typeof(CT_CollectionInfos), "CollectionID")]
            public xXorInt CollectionID;
            public xXorInt SlotNum;
            [xTableLink(typeof(CT_CardInfos), "CardID")]
            public xXorInt CardID;
        }
	}
}
