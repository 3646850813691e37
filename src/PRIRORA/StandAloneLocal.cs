/*
 * Holds client-side session fields plus value helpers. StandAloneLocal is a plain field bag for
 * Ki, achievement, battle, dungeon and notice state, with a coroutine that marks collected cards.
 * ByteShift converts values into reversible byte arrays or ints using bitwise NOT and bit
 * rotation, and each Decoding method undoes its Encoding counterpart. CloneTypeData and
 * CloneClassData keep several copies of a value and pick one at random, and NetDataClone wraps two
 * such holders. NetDataSingle derives outpost data, status and remaining time from table rows and
 * the server time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using static Table.Enumerations;
using SSL;

namespace PRIRORA
{
	public class  StandAloneLocal
	{
		//ki 관련 필드 및 프로퍼티
		public int KiMax;
		public bool NeedKiUpdateFlag = true;
		public DateTime NextKiRecoverTime = DateTime.Now;

		//업적 관련 필드 및 프로퍼티
		public int AchievementsMax;

		public int LvBeforeBattle = 1;
		public int BeforeTrophyLv = int.MinValue;
		public CardSort CardSortType = CardSort.ATK_FromHigh;
		public int TotalCardInven;
		/// <summary>
		/// Recomputed on every read from the leader at index 0 of RO_Deck, truncating
		/// Attribute.Cost to int; nothing is cached.
		/// </summary>
		public int TotalDeckCost
		{
			get
			{
				return (int)Dorvaria.Japan.RO_Deck.GetLeader(0).Attribute.Cost;
			}
		}
		public CT_LandmarkInfos.Row current_LandMark;//랜드마크.
		public CT_DungeonInfos.Row current_Dungeon;//던젼.
		public bool AdventureIntroSkip;
		public bool IsClear;
		public bool IsOut;
		public bool IsWinLose;
		public bool IsReturnStage;
		public eLayOutInst ReturnStage;

		public bool ISLastDungeonOpen;

		// 레벨 업이 되었는지, 외부에서 체크 할 수 있는 변수
		public bool IsLevelUp;
		public int isPopRaidBattleList;
		public int TickerMessage_RaidTableId;

		public int TickerMessage_OpenRaidCount = -1;

		public int TickerMessage_OpenOutpostCount = -1;
		
		public DungeonType lastDungeonType = DungeonType.None;
		public ctrlLayerNpc ctrlNpc;

		public bool IsKnowSoulRaidStart = false;
		public bool IsKnowSoulRaidEnd = false;
		public int lastNoticehourOfSoulRaidState = int.MinValue;

		// 1.5.15 초보자 튜토리얼 개편 - 게릴라 월드열렸는지 체크. 
		public bool isOpenGuerrilla = false;

		// 아레나 공격 튜토리얼 수행했나
		public bool arenaFirstAttackFlag = false;

		// 전투 끝난 유닛 수
		public int BattleCount;

		public Dictionary<int, bool> dicCollectionAlbum = new Dictionary<int, bool>();
		/// <summary>
		/// Each Card-type entry sets dicCollectionAlbum[ValueInt2] to true and other types are
		/// skipped. Duplicates just write true again, and nothing here ever writes false.
		/// </summary>
		public IEnumerator UpdateCollectionAlbum(List<UpdateCheckData> CardList)
		{
			for(int i = 0; i < CardList.Count; i++)
			{
				if(CardList[i].UpdateCheckType == UpdateCheckType.Card)
					dicCollectionAlbum[CardList[i].ValueInt2] = true;
			}
			// The only yield comes after the loop, so the whole list is processed on the first
			// MoveNext.
			yield return null;
		}
	}

	// 바이트 쉬프트.
	public class ByteShift
	{
		/// <summary>
		/// Converts src through ToString to UTF-8, flips every bit into a new array, then rotates
		/// that array right by two bits. Example with the single byte 0x41: NOT gives 0xBE, the
		/// first rotation gives 0x5F, and the second wraps the low 1 bit to the top, giving 0xAF.
		/// </summary>
		public static byte[] Encoding<T>(T src)
		{			
			byte[] data = System.Text.Encoding.UTF8.GetBytes( src.ToString() );            
			byte[] MirrorByte = BitNot(data);
            RotateRight(MirrorByte);
            RotateRight(MirrorByte);
            return MirrorByte;
		}
		public static T Decoding<T>(byte[] src)
		{			
			// NOT flips every bit and rotation only moves bits, so the two steps commute, and NOT
			// followed by two left rotations exactly reverses Encoding.
			byte[] MirrorByte = BitNot(src);
            RotateLeft(MirrorByte);
            RotateLeft(MirrorByte);
			string strStr = System.Text.Encoding.UTF8.GetString( MirrorByte );
			// Only float is parsed. For any other T the string is cast through object, which
			// succeeds only when T is string or object and otherwise throws InvalidCastException.
			if(typeof(T) == typeof(float))
			  return (T)(object)float.Parse(strStr);
			else
			{
			  return (T)(object)strStr;
			}
		}
		
        public static byte[] BitNot(byte[] _src)
        {
            byte[] mirrorBytes = new byte[_src.Length];
            for (int i = 0; i < _src.Length; i++)
                mirrorBytes[i] = (byte)~(_src[i]);
            return mirrorBytes;
        }
        
        // rotates 1 bit position to the left
        public static void RotateLeft(byte[] bytes)
        {
            // ShiftLeft returns the bit that fell off the top of byte 0. Putting it into the low
            // bit of the last byte turns the shift into a rotation of the whole array.
            bool overflow = ShiftLeft(bytes);
            if (overflow)
            {
                bytes[bytes.Length - 1] = (byte)(bytes[bytes.Length - 1] | 1);
            }
        }
        
        // rotates 1 bit position to the right
        public static void RotateRight(byte[] bytes)
        {
            bool overflow = ShiftRight(bytes);
            if (overflow)
            {
                bytes[0] = (byte)(bytes[0] | 128);
            }
        }
        
        /// <summary>
        /// Treats the array as one big-endian bit string, with byte 0 most significant. bytes[i -
        /// 1] was already shifted on the previous pass, so its freed low bit receives this byte's
        /// top bit.
        /// </summary>
        public static bool ShiftLeft(byte[] bytes)
        {
            bool overflow = false;
            for (int i = 0; i < bytes.Length; i++)
            {
                bool bit = (bytes[i] & 128) > 0;
                if (i > 0)
                {
                    if (bit)
                    {
                        bytes[i - 1] = (byte)(bytes[i - 1] | 1);
                    }
                }
                else
                {
                    overflow = bit;
                }

                bytes[i] = (byte)(bytes[i] << 1);
            }

            return overflow;
        }
        /// <summary>
        /// Walks backwards so that the neighbour at i + 1 is already shifted and can take this
        /// byte's low bit as its top bit. The last byte's low bit is returned as the overflow.
        /// </summary>
        public static bool ShiftRight(byte[] bytes)
        {
            bool overflow = false;
            int last = bytes.Length - 1;
            for (int i = last; i >= 0; i--)
            {
                bool bit = (bytes[i] & 1) > 0;
                if (i < last)
                {
                    if (bit)
                    {
                        bytes[i + 1] = (byte)(bytes[i + 1] | 128);
                    }
                }
                else
                {
                    overflow = bit;
                }

                bytes[i] = (byte)(bytes[i] >> 1);
            }

            return overflow;
        }

        /// <summary>
        /// Rotates the 32 bits right by three, then inverts them. Example: 8 rotates to 1, ~1 is
        /// 0xFFFFFFFE, returned as -2; DecodingInt(-2) inverts back to 1 and rotates left to 8.
        /// </summary>
        public static int EncodingInt(int origin)
		{
			uint up = UnsignedRightShift((uint)origin,3);
			up = ~up;
			return (int)up;
		}

		public static int DecodingInt(int signal)
		{
			uint up = (uint)signal;
			up = ~up;
			up = UnsignedLeftShift(up,3);
			return (int)up;
		}
		
		// shift bit
		public static uint UnsignedLeftShift(uint number, int shift)
		{
			return (number << shift) | (number >> (32 - shift));
		}
		
		public static uint UnsignedRightShift(uint number, int shift)
		{
			return (number >> shift) | (number << (32 - shift));
		}
	}


	/// <summary>
	/// Keeps _dataCount copies of one value. Set writes the same value to every slot, and Get
	/// returns one slot chosen at random; before Set, each slot holds default(T).
	/// </summary>
	public class CloneTypeData<T>
	{
		int _dataCount = 0;
		T[] _data = null;
		public CloneTypeData( int clone )
		{
			_dataCount = clone;
			_data = new T[_dataCount];
		}

		public void Set(T data) {
			for(uint i = 0; i < _dataCount; i++)
				_data[i] = data;
		}

		protected int GetPointKey() 
		{ 
			// Random.Range with int arguments excludes its maximum, so the index falls between 0
			// and _dataCount - 1.
			return UnityEngine.Random.Range(0, _dataCount); 
		}

		public T Get() 
		{ 
			return _data[GetPointKey()]; 
		}
	}

	public class CloneClassData<T> where T : NetData, new()
	{
		private T[] _data = null;
		private int _dataCount = 0;

		/// <summary>
		/// Each slot gets its own new T, so the copies are separate objects rather than one shared
		/// reference.
		/// </summary>
		public CloneClassData( int clone ) 
		{
			_dataCount = clone;
			_data = new T[_dataCount];

			for(int i = 0; i < _dataCount; i++) 
				_data[i] = new T();
		}

		public void Clear()
		{
			for(int i = 0; i < _dataCount; i++)
				_data[i] = null;
			
			_data = null;
		}

		protected int GetPointKey() 
		{ 
			return UnityEngine.Random.Range(0, _dataCount); 
		}
	}

	public class NetDataSingle
	{
		public int prevRaidBossDamage; // 서버 방문 전.
		public int lastRaidBossDamage; // 서버 방문 후.
		public DateTime RaidEndTime = new DateTime();
		public bool RaidFirstContect;

		public void ClearInit()
		{
			prevRaidBossDamage = 0;
			lastRaidBossDamage = 0;
			RaidFirstContect = false;
		}
		public OutpostData GetOutpostData( int _landmarkID = int.MinValue )
		{
			// The default _landmarkID of int.MinValue goes straight into the DB_OutpostState
			// lookup. ConvertToOutpostData returns null for a null row or a missing raid.
			Dorvaria.Japan.DB_Outpost.Row dBOutpostInfo = Dorvaria.Japan.DB_OutpostState.I[ _landmarkID ];
			return ConvertToOutpostData(dBOutpostInfo);
		}

		// 전초기지 상태 반환하는 함수
		public OutpostStatus GetOutpostStatus( OutpostData _data )
		{
			if (_data == null)
				return OutpostStatus.None;

			DateTime startDate = _data.StartDate;
			DateTime endDate = _data.EndDate;
			DateTime endCheckDate = _data.EndDate.AddMinutes(5);  // 임의로 5분 더함. 마무리 처리 이 시간동안 실행.
			DateTime endNoticeDate = (_data.BuffEndDate > _data.CraftEndDate) ? _data.BuffEndDate : _data.CraftEndDate;
			DateTime dbResultServerTime = Dorvaria.Japan.DB_Result.I.ServerTime;

			// Windows are tested in order against DB_Result server time. Example with EndDate
			// 12:00, BuffEndDate 13:00 and CraftEndDate 12:30: 12:03 is Checking, 12:40 is End,
			// 13:10 is None. If the later end date is not after EndDate plus five minutes, End is
			// never returned.
			if (dbResultServerTime < startDate)
				return OutpostStatus.Lock;

			if (dbResultServerTime < endDate)
				return OutpostStatus.Ing;

			if (dbResultServerTime < endCheckDate)
				return OutpostStatus.Checking;
			
			if (dbResultServerTime < endNoticeDate)
				return OutpostStatus.End;

			return OutpostStatus.None;
		}


		// 전초기지 쿨타임 남은 시간 반환하는 함수
		public TimeSpan GetRestTimeOfOutpost( OutpostData _data )
		{
			// Only the Ing status yields a nonzero span; Ing means server time is before EndDate,
			// so the result is positive.
			if ( _data == null || GetOutpostStatus(_data) != OutpostStatus.Ing)
				return new TimeSpan(0,0,0);
			
			return _data.EndDate - Dorvaria.Japan.DB_Result.I.ServerTime;
		}
		
	
		// 전초기지 행(RaidName = 랜드마크)과 그 레이드 이벤트(Idx)로 만든다.
		OutpostData ConvertToOutpostData(Dorvaria.Japan.DB_Outpost.Row row)
		{
			// The raid event is looked up by the outpost row's Idx, and its start and end dates
			// come from GetDateTimes.
			Dorvaria.Japan.DB_RaidInfo.Row raid = row == null ? null : Dorvaria.Japan.DB_RaidInfo.I[row.Idx];
			if (raid == null)
				return null;
			DateTime start, end;
			raid.GetDateTimes(out start, out end);
			OutpostData data = new OutpostData { Idx = row.Idx, LandMarkID = row.RaidName, DungeonID = raid.Attribute.Info.DungeonID, StartDate = start, EndDate = end, WinHouseID = row.Ranks.Ranking1.HouseID };
			// Points are filed by each rank's HouseID, so ranks with IDs other than 1 to 3 are
			// ignored, and a later rank sharing a house overwrites an earlier one.
			foreach (var rank in new[] { row.Ranks.Ranking1, row.Ranks.Ranking2, row.Ranks.Ranking3 })
			{
				if (rank.HouseID == 1) data.RaidPoint_1 = rank.Point;
				if (rank.HouseID == 2) data.RaidPoint_2 = rank.Point;
				if (rank.HouseID == 3) data.RaidPoint_3 = rank.Point;
			}
			return data;
		}
	}


	public class NetDataClone
	{
		public CloneTypeData<string> AccountKey;
		public CloneTypeData<int> Achievements;
		
		public NetDataClone( int dataCount = 1 ) 
		{
			AccountKey = new CloneTypeData<string>(dataCount);
			Achievements = new CloneTypeData<int>(dataCount);
		}

		/// <summary>
		/// Replaces both holders with new ones, so any value stored through Set before this call is
		/// dropped.
		/// </summary>
		public void ClearInit(int dataCount = 1)
		{
			AccountKey = new CloneTypeData<string>(dataCount);
			Achievements = new CloneTypeData<int>(dataCount);
		}
	}
}
