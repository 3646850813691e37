/*
 * Requests one dungeon exploration step and turns the reply into updated dungeon state and dice
 * results. SetParams sends the current dungeon's Idx and the leader deck's elemental card. On an
 * OK reply OnResponseProcess copies the top-level fields into the DB_Dungeon row found by Idx,
 * then walks the returned rows. Item rows and some dice-end rows go through DataMapping, dice-step
 * rows are appended to DiceStep, and a dice-end row builds DiceEnd. DiceStep is only ever appended
 * to here, so steps from earlier replies on the same instance stay in it.
 */
using System;
using System.Collections.Generic;
using Mosframe;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;


namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_ExploreDungeon
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_ExploreDungeon.Row))]
    public class RM_ExploreDungeon : RM_Data
    {
        static public RM_ExploreDungeon I = null;

        /// <summary>
        /// Top-level reply value; OnResponseProcess looks up DB_Dungeon by it and applies nothing
        /// when no row exists.
        /// </summary>
        public long  Idx        = 0L;
        public string Type;
        public int DungeonID    = 0;
        public int DiceCount    = 0;
        public int Step         = 0;
        public int MaxStep      = 0;
        public int State        = 0;
        public int Avoid        = 0;

        /// <summary>
        /// Not serialized; grows by one entry per DICE_STEP row and is not cleared in this class.
        /// </summary>
        [System.NonSerialized]
        public List<DiceData> DiceStep = new List<DiceData>();
        /// <summary>
        /// Replaced with a new object for each DICE_END row, so only the last such row in a reply
        /// survives; a reply without one leaves the earlier value.
        /// </summary>
        public DiceEndData DiceEnd = null;


        /// <summary>
        /// ResultType codes of a reply row, each routed to its own branch in OnResponseProcess; a
        /// row with any other value is skipped.
        /// </summary>
        public class RESULT
        {
            public const int ITEM = 1;
            public const int DICE_STEP = 2;
            public const int DICE_END = 3;
        }
        public class DICE_STEP
        {
            public const int KARMA = 1;
            public const int KI = 2;
            public const int EXP = 3;
        }
        /// <summary>
        /// DiceEndType codes. 8 and 9 have no constant, and a code without a case leaves
        /// DiceEnd.DiceEndType at the value DiceEndData starts with.
        /// </summary>
        public class DICE_END
        {
            public const int NOTHING = 1;
            public const int PLAYER = 2;
            public const int MONSTER = 3;
            public const int COLLECTION = 4;
            public const int ITEM = 5;
            public const int ENEMY = 6;
            public const int HOUSE_BUFF = 7;
            public const int BOSS = 10;
        }
        /// <summary>
        /// LuckyID codes mapped case by case onto LuckyEventRewardType for DiceEnd; the DICE_STEP
        /// branch instead casts LuckyID straight to that enum.
        /// </summary>
        public class LUCKY_ID
        {
            public const int NONE = 1;
            public const int NORMAL = 2;
            public const int BIG = 3;
            public const int HUGE = 4;
        }


        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        /// <summary>
        /// Adds two out targets to the new instance's Method: the component itself with an empty
        /// Name, and an AutoKey target for the result rows iterated in OnResponseProcess.
        /// </summary>
        public RM_ExploreDungeon CreateInstance()
        {
            RM_ExploreDungeon _RM_ = (RM_ExploreDungeon)CreateBaseInstance();
            _RM_.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, KeyName=string.Empty, SubName=string.Empty, ClearList=false});
            _RM_.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, AutoKey =true, SubName=string.Empty, ClearList=false});

            return _RM_;
        }

        /// <summary>
        /// Leaves the parameters unset when no dungeon is entered. Assert checks the leader deck,
        /// then its card from DB_Character.O.Cards keyed by the deck's Elemental attribute, before
        /// their fields are read.
        /// </summary>
        public RM_ExploreDungeon SetParams()
        {
            if(DB_Dungeon.I.InDungeon != null)
            {
                RO_Deck leaderDeck = RO_Deck.GetLeader();
                Assert(leaderDeck,"LeaderDeck=null");

                RO_Card leaderCard = DB_Character.O.Cards[(long)leaderDeck.Attribute.Elemental];
                Assert(leaderCard,"ElemantalCard=null");

                Method.SetInParam("Idx", DB_Dungeon.I.InDungeon.Idx);           //던전인덱스
                Method.SetInParam("ElementalID", (string)leaderCard.CardID);
                Method.SetInParam("ElementalLevel", (string)leaderCard.Level);
            }

            return this;
        }

        /// <summary>
        /// Accepted error codes return true without touching dungeon state; any other non-OK code
        /// returns false.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method))
            {
                return true;
            }

            switch(Method.ResultCode)
            {
                case    (int)TResult.DATA_UPDATED                   : //10001 , 프로필 업데이트가 최근 업데이트되었습니다.
                case    (int)TResult.ACCOUNT_NOT_EXIST              : //10010
                case    (int)TResult.CHARACTER_NOT_EXIST            : //10020
                case    (int)TResult.DUNGEON_NOT_EXIST              : //10211,  - 관리자가 캐릭의 해당 던전정보를 삭제한 경우
                case    (int)TResult.NOT_CURRENT_DUNGEON_ID         : //10212,  - 던전인덱스 사용안할듯..
                case    (int)TResult.NOT_TABLE_DUNGEONINDEX         : //10221,  - DungeonIndex.csv에 정보 없을때
                case    (int)TResult.NOT_TABLE_DUNGEONINDEX_DAILY   : //10222,  - DungeonIndex.csv에 일일던전 정보 없을때
                case    (int)TResult.NOT_DUNGEON_STEP_INFO          : //10601,  - END_DICE에 저장된 Step정보가 이상한 경우
                case    (int)TResult.EXCEPTION                      : //20001,  - exception 일경우
                    return true;
                case    (int)TResult.OK                             : break;
                default                                             : 
                    return false;
            }


            // When DB_Dungeon has no row for the reply's Idx, an error is logged and true
            // returned, so neither the dungeon row nor DiceStep or DiceEnd changes.
            DB_Dungeon.Row mainRow = (DB_Dungeon.Row)DB_Dungeon.I.GetValue(Idx);
            if(null == mainRow)
            {
                this.Error("던전탐험 장소가 다르다 idx="+Idx);
                return true;
            }


            // Overwrites the local dungeon row so its position and State follow the server.
            mainRow.Idx = Idx;
            mainRow.Type = Type;
            mainRow.DungeonID = DungeonID;
            mainRow.Step = Step;
            mainRow.MaxStep = MaxStep;
            mainRow.State = State;


            foreach(var _Pair_ in this)
            {
                Row row = (Row)_Pair_.Value;

                // A row whose ResultType matches no RESULT case falls through the switch and is
                // ignored.
                switch(row.ResultType)
                {
                    case RESULT.ITEM:
                        this.Log(xUnityTag.FontColor(string.Format("[{0}]={1}", 
                            ConstName<RESULT>(row.ResultType),
                            row.Count
                            ), "#ffff00ff"));

                        DataMapping(DB_Account.I.MID, row);
                        break;
                    case RESULT.DICE_STEP:
                        this.Log(xUnityTag.FontColor(string.Format("[{0},{1}]={2}", 
                            ConstName<RESULT>(row.ResultType),
                            ConstName<DICE_STEP>(row.DiceType),
                            row.Count
                            ), "#ffff00ff"));

                        // Each dice step becomes one DiceData: DiceType is cast to EventType,
                        // Count is cast to int as the event value, and LuckyID is cast directly to
                        // LuckyEventRewardType.
                        DiceData step = new DiceData();
                        step.eventType = (Table.Enumerations.EventType)row.DiceType;
                        step.eventValue = (int)row.Count;
                        step.luckyEventID = row.DiceType;
                        step.rewardType = (Table.Enumerations.LuckyEventRewardType)row.LuckyID;
                        DiceStep.Add(step);

                        break;
                    case RESULT.DICE_END:
                        this.Log(xUnityTag.FontColor(string.Format("[{0},{1}]={2}" , 
                            ConstName<RESULT>(row.ResultType),
                            ConstName<DICE_END>(row.DiceEndType),
                            row.Count
                            ), "#ffff00ff"));

                        // Only COLLECTION and ITEM write the row into local data through
                        // DataMapping; the others only choose the end type. NOTHING and HOUSE_BUFF
                        // both map to Default, MONSTER and BOSS both to Encounter.
                        DiceEnd = new DiceEndData();

                        switch((int)row.DiceEndType)
                        {
                            case DICE_END.NOTHING:      DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Default;     break;
                            case DICE_END.PLAYER:       DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.FriendList;      break;
                            case DICE_END.MONSTER:      DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Encounter;       break;
                            case DICE_END.COLLECTION:
                                DataMapping(DB_Account.I.MID, row);
                                DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.CollectCoin;
                                break;
                            case DICE_END.ITEM:         
                                DataMapping(DB_Account.I.MID, row);
                                DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.ItemAdd;
                                break;
                            case DICE_END.ENEMY:        DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Anotherhouse; break;
                            case DICE_END.HOUSE_BUFF:   DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Default; break;
                            case DICE_END.BOSS:         DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Encounter; break;
                        }
                        
                        switch((int)row.LuckyID)
                        {
                            case LUCKY_ID.NONE:     DiceEnd.rewardType = global::Table.Enumerations.LuckyEventRewardType.None; break;
                            case LUCKY_ID.NORMAL:   DiceEnd.rewardType = global::Table.Enumerations.LuckyEventRewardType.Luck; break;
                            case LUCKY_ID.BIG:      DiceEnd.rewardType = global::Table.Enumerations.LuckyEventRewardType.Big; break;
                            case LUCKY_ID.HUGE:     DiceEnd.rewardType = global::Table.Enumerations.LuckyEventRewardType.Huge; break;
                        }
                        // The rest is copied whatever the end type: Name feeds both ItemID and
                        // SearchNickName, and CheckValue is Count minus OldCount, so Count 150
                        // with OldCount 120 gives 30.
                        DiceEnd.luckyEventID = row.Lucky;
                        DiceEnd.ItemID = Mosframe.xConvert.ToInt32(row.Name);
                        DiceEnd.CheckValue = (int)(row.Count - row.OldCount);
                        DiceEnd.SearchGID = row.MID;
                        DiceEnd.SearchLv = (int)row.Attribute.Level;
                        DiceEnd.SearchNickName = row.Name;
                        DiceEnd.SearchCardID = (int)row.Attribute.CardID;
                        DiceEnd.SearchIntroduction = row.Attribute.Greeting;


                        // A player encounter with SearchCardID 0 becomes Default. Any result whose
                        // MID is already a key in DB_Friend becomes Default too, whatever its end
                        // type, even after an item or collection row was mapped.
                        if(DiceEnd.DiceEndType == global::Table.Enumerations.DiceEndType.FriendList && DiceEnd.SearchCardID == 0)
                        {
                            DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Default;
                        }
                        if(DB_Friend.I.ContainsKey(row.MID))
                        {
                            DiceEnd.DiceEndType = global::Table.Enumerations.DiceEndType.Default;
                        }

                        break;
                }
            }

            return true;
        }


        /// <summary>
        /// One reply row; ResultType picks the branch, while Count, OldCount, Name and MID, read
        /// from the inherited row fields, feed DiceStep and DiceEnd.
        /// </summary>
        [Serializable]
        public class Row : RM_Data.Row
        {
            //탐색결과일때
             public int        ResultType = 0;  //탐색결과 1= 아이템 2 = 주사위 스탭 3 = 주사위 엔드
             public int        DiceType = 0;  //탐색타입. 카르마 , 기 , 경험치, 사람 , 몬스터, 유목민, 도시인, 에너미, 보스..
             public int        Elemental = 0;  // 정령 CID
             public int        Daily = 0;  // 0 or Dap
             /// <summary>
             /// Read from the reply key "Item".
             /// </summary>
             [xFieldName("Item")]
             public int        _Item = 0;
             public int        Lucky = 0;    // 행운발동여부 , 0=발동X , 1=발동 , 
             public int        LuckyID = 0;
             public int        DiceEndType = 0;    // 주사위 마지막 결과 타입
             public long          ID = 0L;     // 상대 MID
             public int        ListNo = 0;  // 재화, 아이템 List No
             public int        Level = 0;    // 레벨로
             public int        HP = 0;    // HP
             public int        MaxHP = 0;    // 맥스HP

            new public RM_ExploreDungeon.Row.Attributes  Attribute = new RM_ExploreDungeon.Row.Attributes(string.Empty);

            /// <summary>
            /// Extends DB_User's row attributes, which carry the Level, CardID and Greeting copied
            /// into DiceEnd; the five Exp fields bind to the numeric keys 1, 101, 201, 301 and 401.
            /// </summary>
            public new class Attributes : DB_User.Row.Attributes
            {
                [xFieldName(1)]              public xXorInt  Exp1 = (xXorInt)0;             // 경험치 1
                [xFieldName(101)]            public xXorInt  Exp2 = (xXorInt)0;             // 경험치 2
                [xFieldName(201)]            public xXorInt  Exp3 = (xXorInt)0;             // 경험치 3
                [xFieldName(301)]            public xXorInt  Exp4 = (xXorInt)0;             // 경험치 4
                [xFieldName(401)]            public xXorInt  Exp5 = (xXorInt)0;             // 경험치 5

                #region Json Data Converter
                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
                #endregion
            }
        }
    }
}
