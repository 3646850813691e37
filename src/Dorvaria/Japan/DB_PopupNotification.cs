using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	/// <summary>
	/// The rows are DB_Notification rows, so GetNoticeList sorts them the same way.
	/// </summary>
	[xUnityObjectTableRow(typeof(DB_PopupNotification.Row))]
	public class DB_PopupNotification : DB_Notification 
	{
		public static DB_PopupNotification I;

		public DB_PopupNotification() : base() {}

		public new Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}

		protected override void Awake()
		{
			base.Awake();
			// The first instance to wake keeps I.
			if( I == null ) I = this;
		}
		//=========================================================================
		[System.Serializable]
		public new class Row : DB_Notification.Row
		{
			
		}
	}
}
