/*
 * Builds and handles a remote request that sends one TrophyID, and on success maps the returned
 * rows under the account's MID.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	[xUnityObjectTableRowAttribute(typeof(RM_SetTrophy.Row))]
	public class RM_SetTrophy : RM_Data
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_SetTrophy I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_SetTrophy CreateInstance()
		{
			// Registers the new instance's own GameObject and component type name as an output
			// target of its Method.
			RM_SetTrophy method = CreateBaseInstance(null) as RM_SetTrophy;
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
		public RM_SetTrophy SetParams(object TrophyID)
		{
			Method.SetInParam("TrophyID", TrophyID);

			return this;
		}

		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
			{
				return true;
			}

			// Only three common codes count as handled here; other codes, such as
			// MemberResult.IsNotSession, return false.
			switch (Method.ResultCode)
			{
				// 공용.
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
