/*
 * Builds and handles a remote request that deletes log entries. CreateInstance makes a fresh
 * request object with an output target, SetParams fills its inputs and returns it for chaining,
 * and OnResponseProcess sorts the server's result code. How the inputs are packed depends on the
 * server version stored in DB_App.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{

	/// <summary>
	/// 로그 삭제() / 통신 개체 - Dorvaria 전용.
	/// </summary>
	[xUnityObjectTableRowAttribute(typeof(RM_DelLog.Row))]
	public class RM_DelLog : RM_Base
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_DelLog I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_DelLog CreateInstance()
		{
			// Registers the new instance's own GameObject and component type name as an output
			// target of its Method.
			RM_DelLog method = CreateBaseInstance(null) as RM_DelLog;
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
		public RM_DelLog SetParams(object Category, object Idx, object Type = null, object Name = null)
		{
			if (DB_App.I.ServerVer >= xVersion.ToVersion(0, 8, 10, 0))
			{
				Method.SetInItem(InItemIndex, "Category", Category);
				Method.SetInItem(InItemIndex, "Idx", Idx);
				Method.SetInItem(InItemIndex, "Type", Type);
				Method.SetInItem(InItemIndex, "Name", Name);

				InItemIndex++;
			}
			else
			{
				Method.SetInParam("Category", Category);
				Method.SetInParam("Idx", Idx);
				Method.SetInParam("Type", Type);
				Method.SetInParam("Name", Name);
			}

			return this;
		}

		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
			{
				return true;
			}

			// Returns true for success and the listed codes, and false for any other result code.
			switch (Method.ResultCode)
			{
				case 0:
					foreach (var item in this)
					{
					}
					break;

				// 공통 처리
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)LogResult.NoPossessionLog:
					return true;
				default:
					return false;
			}

			return true;
		}

		public class CATEGORY
		{
			// 클라이언트/서버 클래스 명과 통일.
			public const int IDX = 1;
			public const int TYPE = 2;
			public const int TYPE_NAME = 3;
		}

		[System.Serializable]
		public class Row : RM_Base.Row
		{
			public xXorInt SubError;
			public xXorInt Count;
		}

	}

}
