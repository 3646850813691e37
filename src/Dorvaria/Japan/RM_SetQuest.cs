/*
 * Builds and handles a remote request that sends one QuestID. On GameResult.Success, each returned
 * row goes to DataMapping under the current account's MID.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	/// <summary>
	/// 퀘스트 진행() / 통신 개체 - Dorvaria
	/// </summary>
	[xUnityObjectTableRowAttribute(typeof(RM_SetQuest.Row))]
	public class RM_SetQuest : RM_Data
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_SetQuest I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_SetQuest CreateInstance()
		{
			// Registers the new instance's own GameObject and component type name as an output
			// target of its Method.
			RM_SetQuest method = CreateBaseInstance(null) as RM_SetQuest;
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
		public RM_SetQuest SetParams(object QuestID)
		{
			Method.SetInParam("QuestID", QuestID);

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
				// 클리어
				case (int)GameResult.Success:
					foreach (var item in this)
					{
						DataMapping(DB_Account.I.MID, (Row)item.Value);
					}
					break;

				// 결과 (실패)
				case (int)QuestResult.NoClearQuest:

				// 공통 처리
				case (int)QuestResult.NoInPreQuest:
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)CommonResult.NoMaster:
				case (int)CommonResult.NoSuchFeature:
				case (int)MemberResult.IsNotSession:
					return true;
				default:
					return false;
			};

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
