/*
 * Handles replies to a log-writing request and defines only its response handling and row type.
 * Success and the listed common and token codes count as handled, and any other code as unhandled.
 */
using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute(typeof(RM_SetLog.Row))]
	public class RM_SetLog : RM_Base
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_SetLog I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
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
					}
					break;

				// 공통 처리
				case (int)CommonResult.ParameterisIncorrect:
				case (int)CommonResult.InternalServerError:
				case (int)CommonResult.WritingToDBFail:
				case (int)SystemResult.InvalideTokenValue:
					return true;
				default:
					return false;
			}

			return true;
		}

		[System.Serializable]
		public class Row : RM_Base.Row
		{
			public xXorInt SubError;
		}

	}

}
