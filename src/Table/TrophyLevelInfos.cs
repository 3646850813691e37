namespace Table {
	using System.Collections.Generic;
	using UnityEngine;
	/* Auto Generation Code - Do Not Edit!! */

	public class TrophyLevelInfos : sslTableUnit
	{
			
		public List<Record> dataset = new List<Record>();

		public override void Clear()
		{
			this.dataset.Clear();
		}

		public override bool Load(string filename)
		{
			this.Filename = filename;
			TextAsset resTable = sslProcess.I.Resources.GetResTable(this.Filename);
			if (resTable == null)
			{
				return false;
			}
			this.Build(resTable);
			return true;
		}

		public override void LoadBundle()
		{
			Mosframe.xUnityTable table = yGamedata.I.GetTable(yCODETABLE.TrophyLevelInfos);
			if (table == null)
			{
				return;
			}
			this.Build(table);
		}

		public override void Build(Mosframe.xUnityTable mosTable)
		{
		}

		public class Record
		{
			
				public int TrophyLv;
				public int TotalExp;

                /// <summary>
                /// 다음 트로피까지 
                /// </summary>
				public int NextExp;
		}
	}
}
