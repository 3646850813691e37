using System;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_OpenStoryArchive.Row))]
    public class DB_OpenStoryArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.OPEN_STORY;
        public static DB_OpenStoryArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_OpenStoryArchive.Row this[long Key]
        {
            get
            {
                return (DB_OpenStoryArchive.Row)(object)base[Key];
            }
        }

        public DB_OpenStoryArchive.Row GetRow(int StoryID)
        {
            // Matches the StoryID field value rather than the long key used by the indexer.
            return Find<DB_OpenStoryArchive.Row>("StoryID", StoryID);
        }

        public bool IsClear(int StoryID )
        {
            DB_OpenStoryArchive.Row tRow = this.GetRow( StoryID );
            // Clear status here means only that a row exists; no count or state is checked.
            return tRow != null;
        }
        
        [Serializable]
		public class Row : DB_Archive.Row    
        {
			[xFieldName("Name")] public xXorInt	StoryID		= 0;	//!< 스토리 ID
        }
    }
}
