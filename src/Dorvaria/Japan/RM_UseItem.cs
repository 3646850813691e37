/*
 * Builds and handles a remote request to sell or use items, as chosen by the CATEGORY values. On
 * success, each returned row is mapped under the current account's MID; a missing item and the
 * common codes count as handled.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	[xUnityObjectTableRowAttribute(typeof(RM_UseItem.Row))]
	public class RM_UseItem : RM_Data
	{
		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_UseItem I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_UseItem CreateInstance()
		{
			// Registers the new instance's own GameObject and component type name as an output
			// target of its Method.
			RM_UseItem method = CreateBaseInstance(null) as RM_UseItem;
			xRemoteMethod.OutObjectInfo item = new xRemoteMethod.OutObjectInfo();

			item.Object = method.gameObject;
			item.Component = method.GetType().Name;
			item.Name = string.Empty;
			item.AutoKey = true;
			item.SubName = string.Empty;
			item.ClearList = false;
			method.Method.OutObjectItems.Add(item);

			return method;
		}

		// 통신 데이터를 설정합니다.
		public RM_UseItem SetParams(object Category, object ItemIDX, object ItemCount)
		{
			// Category goes out as one shared parameter, while each call adds one indexed item
			// entry; two calls add entries at two consecutive InItemIndex values.
			Method.SetInParam("Category", Category);

			Method.SetInItem(InItemIndex, "Idx", ItemIDX);
			Method.SetInItem(InItemIndex, "ItemCount", ItemCount);

			InItemIndex++;

			return this;
		}

		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
			{
				return true;
			}

			switch (Method.ResultCode)
			{
				case 0:
					foreach (var item in this)
					{
						DataMapping(DB_Account.I.MID, (Row)item.Value);
					}
					break;

				// 공통 처리
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)ItemResult.NoPossessionItem:
				case (int)MemberResult.IsNotSession:
					return true;
				default:
					return false;
			}

			return true;
		}

		public class CATEGORY
		{
			public const int SELL = 1;
			public const int USE = 2;
		}

		[System.Serializable]
		public class Row : RM_Data.Row
		{

		}

	}

}
