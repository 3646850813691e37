/*
 * Builds and handles a remote request with no inputs; SetParams only returns the object for
 * chaining. After a successful reply maps its rows under the account's MID, the first charger's
 * maximum is recomputed from the character's total Ki. The current Ki is then refilled to that
 * maximum.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	[xUnityObjectTableRowAttribute(typeof(RM_SetLevel.Row))]
	public class RM_SetLevel : RM_Data
	{

		public static RM_SetLevel I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_SetLevel CreateInstance()
		{
			RM_SetLevel method = CreateBaseInstance(null) as RM_SetLevel;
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
		public RM_SetLevel SetParams()
		{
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
				case (int)GameResult.Success:
					foreach (var item in this)
					{
						DataMapping(DB_Account.I.MID, (Row)item.Value);
					}
					break;

				// 공통 처리.
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)CommonResult.NoMaster:
				case (int)CommonResult.NoSuchFeature:
				case (int)MemberResult.IsNotSession:
					return true;
				default:
					return false;
			}

			// 자원 맥스 갱신
			Charger ki = DB_Character.I._Cahrgers[0];
			ki.MaxValue = DB_Character.O.GetTotalKi();

			// MaxValue is assigned first so that this copy reads the new maximum, not the old one.
			DB_Character.O.Ki.Value = ki.MaxValue.Value;

			return true;
		}

		[System.Serializable]
		public class Row : RM_Data.Row
		{

		}

	}

}
