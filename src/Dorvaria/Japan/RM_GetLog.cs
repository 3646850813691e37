/*
 * Builds and handles a remote request that fetches the rows of one log type and writes each
 * returned row into the local log table for that type. SetParams chooses a query category from the
 * type and sends paging values; for time-filtered categories it also sends a creation time.
 * OnResponseProcess then sends every returned row, by its Type field, to the matching DB_ log
 * table. CreateInstance must run first so the request has an output target for the rows it
 * returns.
 */
using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{

	/// <summary>
	/// 로그 가져오기() / 통신 개체 - Dorvaria 전용.
	/// </summary>
	[xUnityObjectTableRowAttribute(typeof(RM_GetLog.Row))]
	public class RM_GetLog : RM_Base
	{

		/// <summary>
		/// Awake sets this to the first instance that wakes; later instances leave it unchanged.
		/// </summary>
		public static RM_GetLog I;

		protected override void Awake()
		{
			base.Awake();

			if (I == null)
			{
				I = this;
			}
		}


		// 통신 개체를 생성합니다.
		public RM_GetLog CreateInstance()
		{
			// Registers the new instance's own GameObject and component type name as an output
			// target of its Method.
			RM_GetLog method = CreateBaseInstance(null) as RM_GetLog;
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
		public RM_GetLog SetParams(string Type, string Name = null, string Created = null, int Pos = 0, int Limit = 10000)
		{
			// Unlisted types and the listed ALL types keep category 1 and send no Created, so the
			// caller's Created argument is ignored for them.
			int Category = (int)CATEGORY.ALL;

			switch (Type)
			{
				// CATEGORY.ALL
				case DB_BuyGachaLog.LogType: break;
				case DB_BuyGoodsLog.LogType: break;

				// CATEGORY.AFTER_TIME
				case DB_ClearAchievementLog.LogType: Category = CATEGORY.AFTER_TIME; Created = xTime.TimeToString(DB_ClearAchievementLog.I.LastUpdateTime); break;
				case DB_ClearCollectionLog.LogType: Category = CATEGORY.AFTER_TIME; Created = xTime.TimeToString(DB_ClearCollectionLog.I.LastUpdateTime); break;
				case DB_ClearQuestLog.LogType: Category = CATEGORY.AFTER_TIME; Created = xTime.TimeToString(DB_ClearQuestLog.I.LastUpdateTime); break;
				case DB_ClearTitleLog.LogType: Category = CATEGORY.AFTER_TIME; Created = xTime.TimeToString(DB_ClearTitleLog.I.LastUpdateTime); break;

				// CATEGORY.ALL
				case DB_JoinEventLog.LogType: break;
				case DB_LevelUpLog.LogType: break;
				case DB_RequestFriendLog.LogType: break;
				case DB_RewardCollectionCoinLog.LogType: break;
				case DB_RewardEventLog.LogType: break;
				case DB_RewardHelperLog.LogType: break;
				case DB_RewardRankLog.LogType: break;
				case DB_ModifiedItemLog.LogType: break;
				case DB_UnregisterLog.LogType: break;
				case DB_UseHelperLog.LogType: break;
			}

			// 모든 로그.
			Method.SetInParam("Category", Category);
			Method.SetInParam("Type", Type);
			Method.SetInParam("Name", Name);
			Method.SetInParam("LParam", 0);         // 서버 로그 추가 메소드(AddLog..) 에서 default 값 처리 추가 하니 넘어오지 않아 클라에서 default 값 처리.
			Method.SetInParam("SParam", null);         // 동일.
			Method.SetInParam("Position", Pos);         // 서버에서 Out.
			// Pos defaults to 0 and Limit to 10000 when the caller leaves them out.
			Method.SetInParam("Limit", Limit);

			// 이벤트 처리 등 로그 기록 삭제 방지를 위해 시간 기록 추가.
			if (Category == CATEGORY.AFTER_TIME)
			{
				// Created is sent only for AFTER_TIME or EXPIRY_DATE, so an ALL request carries no
				// time filter.
				Method.SetInParam("Created", Created);
			}
			else if (Category == CATEGORY.EXPIRY_DATE)
			{
				Method.SetInParam("Created", Created);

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
						// Each row's Type picks the target table; a row whose Type matches no case
						// is not mapped.
						Row dataRow = (Row)item.Value;

						switch (dataRow.Type)
						{
							// Most types pass a new table Row plus a key parsed from Name as
							// Int32. Several types use the shorter TableMapping overloads, which
							// take no key.
							case DB_BuyGachaLog.LogType: base.TableMapping(DB_BuyGachaLog.I, dataRow, new DB_BuyGachaLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_BuyGoodsLog.LogType: base.TableMapping(DB_BuyGoodsLog.I, dataRow); break;
							case DB_ClearAchievementLog.LogType: base.TableMapping(DB_ClearAchievementLog.I, dataRow, new DB_ClearAchievementLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_ClearCollectionLog.LogType: base.TableMapping(DB_ClearCollectionLog.I, dataRow, new DB_ClearCollectionLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_ClearQuestLog.LogType: base.TableMapping(DB_ClearQuestLog.I, dataRow, new DB_ClearQuestLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_ClearTitleLog.LogType: base.TableMapping(DB_ClearTitleLog.I, dataRow, new DB_ClearTitleLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_JoinEventLog.LogType: base.TableMapping(DB_JoinEventLog.I, dataRow, new DB_JoinEventLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_LevelUpLog.LogType: base.TableMapping(DB_LevelUpLog.I, dataRow, new DB_LevelUpLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							// Name is parsed as a 64-bit value here, unlike the 32-bit keys of the
							// other types.
							case DB_RequestFriendLog.LogType: base.TableMapping(DB_RequestFriendLog.I, dataRow, new DB_RequestFriendLog.Row(), xConvert.ToInt64(dataRow.Name)); break;
							case DB_RewardCollectionCoinLog.LogType: base.TableMapping(DB_RewardCollectionCoinLog.I, dataRow, new DB_RewardCollectionCoinLog.Row()); break;
							case DB_RewardEventLog.LogType: base.TableMapping(DB_RewardEventLog.I, dataRow, new DB_RewardEventLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_RewardHelperLog.LogType: base.TableMapping(DB_RewardHelperLog.I, dataRow); break;
							case DB_RewardRankLog.LogType: base.TableMapping(DB_RewardRankLog.I, dataRow, new DB_RewardRankLog.Row(), xConvert.ToInt32(dataRow.Name)); break;
							case DB_ModifiedItemLog.LogType: base.TableMapping(DB_ModifiedItemLog.I, dataRow); break;
							case DB_UnregisterLog.LogType: base.TableMapping(DB_UnregisterLog.I, dataRow); break;
							case DB_UseHelperLog.LogType: base.TableMapping(DB_UseHelperLog.I, dataRow); break;
						}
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
			public const int ALL = 1;
			public const int EXPIRY_DATE = 2;
			public const int AFTER_TIME = 3;
		}

		[System.Serializable]
		public class Row : RM_Base.Row
		{
			/// <summary>
			/// On response, Type picks the destination table, and Name holds the text that is
			/// parsed into that table's key.
			/// </summary>
			public string Type;
			public string Name;
			public long LParam;
			public string SParam;
			public string Attribute;
			public DateTime Created;
		}

	}

}
