/*
 * Builds and handles a remote request that carries one HolyID. It uses the shared RM_Data.Row type
 * directly for its table rows, and on success it maps each returned row through DataMapping under
 * the current account's MID.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	/// <summary>
	/// 룬 호출() / 통신 개체 - Dorvaria
	/// </summary>
	[xUnityObjectTableRowAttribute(typeof(RM_Data.Row))]
	public class RM_SetHoly : RM_Data
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_SetHoly I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_SetHoly CreateInstance()
		{
			// Registers the new instance's own GameObject and component type name as an output
			// target of its Method.
			RM_SetHoly method = CreateBaseInstance(null) as RM_SetHoly;
			xRemoteMethod.OutObjectInfo item = new xRemoteMethod.OutObjectInfo();

			item.Object = method.gameObject;
			item.Component = method.GetType().Name;
			item.Name = string.Empty;
			item.AutoKey = true;
			item.SubName = string.Empty;
			method.Method.OutObjectItems.Add(item);

			return method;
		}

		// 통신 데이터를 설정합니다.
		public RM_SetHoly SetParams(int HolyID)
		{
			Method.SetInParam("HolyID", HolyID);

			return this;
		}

		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
			{
				return true;
			}

			// Success maps the rows; the listed common and holy-related codes return true, and any
			// other code returns false.
			switch (Method.ResultCode)
			{
				case 0:
					foreach (var item in this)
					{
						DataMapping(DB_Account.I.MID, (RM_Data.Row)item.Value);
					}
					break;

				// 공통 처리
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.HolyMasterNotExist:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)CommonResult.NoMaster:
				case (int)CommonResult.NoOpenTheHoly:
				case (int)MemberResult.IsNotSession:
					return true;
				default:
					return false;
			}

			return true;
		}

	}

}
