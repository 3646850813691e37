namespace Table {
	using System.Collections.Generic;
	/* Auto Generation Code - Do Not Edit!! */

	public class CardDurationInfos_Dictionary : CardDurationInfos
	{
		private Dictionary<int, Record> dic = new Dictionary<int, Record>();

		public override bool Load(string filename)
		{
			sslProcess.I.Table.dicCardDurationInfos = this;
			base.Load(filename);
			foreach (Record current in this.dataset)
			{
				this.dic[current.CardID] = current;
			}
			return true;
		}

		public override void LoadBundle()
		{
			sslProcess.I.Table.dicCardDurationInfos = this;
			base.LoadBundle();
			foreach (Record current in this.dataset)
			{
				this.dic[current.CardID] = current;
			}
		}

		public Record Get(int cardID)
		{
			if (!this.dic.ContainsKey(cardID))
			{
				return null;
			}
			return this.dic[cardID];
		}
	}

}
