/*
 * Builds and handles a remote request about one collection coin, sent as the CollectionID input.
 * On success, every returned row goes to DataMapping under the current account's MID. The three
 * collection-coin failure codes and the common codes are reported as handled.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	[xUnityObjectTableRowAttribute(typeof(RM_SetCollectionCoin.Row))]
	public class RM_SetCollectionCoin : RM_Data
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_SetCollectionCoin I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_SetCollectionCoin CreateInstance()
		{
			RM_SetCollectionCoin method = CreateBaseInstance(null) as RM_SetCollectionCoin;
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
		public RM_SetCollectionCoin SetParams(object CollecionCoinID)
		{
			Method.SetInParam("CollectionID", CollecionCoinID, true);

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

				// These codes fall through to the common cases, so they also return true without
				// mapping any row.
				case (int)CollectionCoinResult.NoOpenCollectionCoin:
				case (int)CollectionCoinResult.NoCollectionCoin:
				case (int)CollectionCoinResult.AlreadyComplete:

				// 공통 처리
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)CommonResult.NoMaster:
				case (int)MemberResult.IsNotSession:
					return true;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// An empty subclass that gives this request its own row type for the table-row attribute
		/// on the class.
		/// </summary>
		[System.Serializable]
		public class Row : RM_Data.Row
		{

		}

	}

}
