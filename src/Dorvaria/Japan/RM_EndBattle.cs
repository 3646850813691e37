/*
 * Sends the end-of-battle request for the dungeon the player is in and folds the server's reply
 * into local state. CreateInstance registers this component as the out target for the EnemyHp
 * value and for the keyed result rows. SetParams fills the request from DB_Dungeon's current
 * dungeon, the battle deck's leader card and the caller's totals. On an OK reply OnResponseProcess
 * writes EnemyHp into the current battle row, then splits the returned rows between DataMapping
 * and the shared arenaResultList.
 */
using System;
using System.Collections.Generic;
using Mosframe;
using System.Xml.Linq;
using UnityEngine;


namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_EndBattle
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_EndBattle.Row))]
    public class RM_EndBattle : RM_Data
    {
        /// <summary>
        /// Set by the first instance whose Awake runs; later instances leave it pointing at that
        /// first one.
        /// </summary>
        static public RM_EndBattle I = null;

        /// <summary>
        /// Named "EnemyHp" in the OutObjects entry added by CreateInstance; OnResponseProcess
        /// copies it into the current battle row's HP.
        /// </summary>
        public int                  EnemyHp = (int)0;

        /// <summary>
        /// Values for SetParams' Category: WIN and LOSE also send the leader card and both HP sums,
        /// while AVOID sends only Category, dungeon Idx and HP.
        /// </summary>
        public class CATEGORY
        {
            public const int        WIN = 1;
            public const int        LOSE = 2;
            public const int        AVOID = 3;
        }

        /// <summary>
        /// RESULTTYPE
        /// </summary>    
        public class RESULTTYPE
        {
            public const int        ITEM = 1;
            public const int        VIEW = 2;
        }



        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        /// <summary>
        /// Builds the instance through CreateBaseInstance, then adds two out targets to its Method:
        /// one bound to the EnemyHp field by name, and one with AutoKey for the result rows that
        /// OnResponseProcess iterates.
        /// </summary>
        public RM_EndBattle CreateInstance()
        {
            RM_EndBattle _RM_ = (RM_EndBattle)CreateBaseInstance();
            _RM_.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name="EnemyHp", KeyName=string.Empty, SubName=string.Empty, ClearList=false});
            _RM_.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, AutoKey =true, SubName=string.Empty, ClearList=false});

            return _RM_;
        }

        /// <summary>
        /// Sets nothing when DB_Dungeon.I.InDungeon is null, and still returns this with no
        /// in-params. For WIN and LOSE the battle deck's Elemental attribute is the key into
        /// DB_Character.O.Cards for the leader card, whose CardID and Level are sent as strings;
        /// the two ATKHP sums pass through untouched. A Category outside the three constants sends
        /// just Category, Idx and HP.
        /// </summary>
        public RM_EndBattle SetParams(int Category,int EnemyHP , object MyATKHPSUM,object EnemyATKHPSUM)
        {
            if(DB_Dungeon.I.InDungeon != null)
            {
                Method.SetInParam("Category", Category);               //승리페배선택
                Method.SetInParam("Idx", DB_Dungeon.I.InDungeon.Idx);       //던전인덱스
                Method.SetInParam("HP", EnemyHP);                              //몬스터에;
                switch(Category)
                {
                    case CATEGORY.WIN:
                        // 정령 설정
                        RO_Deck battleDeck = RO_Deck.GetBattle();
                        RO_Card leaderCard = DB_Character.O.Cards[(long)battleDeck.Attribute.Elemental];
                        Method.SetInParam("ElementalID", (string)leaderCard.CardID);
                        Method.SetInParam("ElementalLevel", (string)leaderCard.Level);

                        Method.SetInParam("MyATKHPSUM", MyATKHPSUM);
                        Method.SetInParam("EnemyATKHPSUM", EnemyATKHPSUM);
                        break;
                    case CATEGORY.LOSE:
                        // 정령 설정
                        RO_Deck battleDeck2 = RO_Deck.GetBattle();
                        RO_Card leaderCard2 = DB_Character.O.Cards[(long)battleDeck2.Attribute.Elemental];
                        Method.SetInParam("ElementalID", (string)leaderCard2.CardID);
                        Method.SetInParam("ElementalLevel", (string)leaderCard2.Level);

                        Method.SetInParam("MyATKHPSUM", MyATKHPSUM);
                        Method.SetInParam("EnemyATKHPSUM", EnemyATKHPSUM);
                        break;

                    case CATEGORY.AVOID:
                        break;
                
                }

            }


            return this;
        }


        /// <summary>
        /// Static, so every instance shares it. Cleared only on an OK response, so a reply that
        /// returns early leaves the previous battle's rows in place.
        /// </summary>
        public static List<Row> arenaResultList = new List<Row>();

        /// <summary>
        /// Returns true whenever the base handler does, and for OK and the listed error codes; any
        /// other code returns false. On those error codes the battle row and arenaResultList stay
        /// as they were.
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
                case    (int)TResult.BATTLE_CARD_COUNT_NOT_EXIST    : //10201,  - 관리자가 캐릭터의 카드정보를 삭제한 경우
                case    (int)TResult.DUNGEON_NOT_EXIST              : //10211,  - 관리자가 캐릭의 해당 던전정보를 삭제한 경우
                case    (int)TResult.NOT_STAGE_INFO                 : //10212,  - 스테이지 정보가 없을 경우
                    return true;
                case    (int)TResult.OK : break;
                default : 
                    return false;
            }

            // DB_Battle.GetBattle supplies the battle row; its HP is overwritten with the EnemyHp
            // from the reply.
            var _BattleRow = DB_Battle.GetBattle();
            _BattleRow.HP = EnemyHp;

            // The max HP is the pool as the fight sized the enemy (the arena opponent's deck, or
            // the members), the one the encounter showed.
            _BattleRow.MaxHP = _BattleRow.GetPoolHP();

            arenaResultList.Clear();
            // Rows with ResultType 1, the RESULTTYPE.ITEM value, go to DataMapping under the
            // account MID; every other ResultType, VIEW included, is kept only in arenaResultList.
            foreach(var _Pair_ in this)
            {
                if(((Row)_Pair_.Value).ResultType == 1)
                {
                    DataMapping(DB_Account.I.MID, (Row)_Pair_.Value);
                }
                else
                {
                    arenaResultList.Add(((Row)_Pair_.Value));
                }
            }

            return true;
        }

        /// <summary>
        /// One result row of the reply. ResultType starts at 1, so a row whose ResultType the reply
        /// leaves unset is mapped into local data.
        /// </summary>
        [Serializable]
        public class Row : RM_Data.Row
        {
            /// <summary>
            /// Hides the base row's Attribute with this class's Attributes, built from an empty
            /// JSON string.
            /// </summary>
            new public RM_EndBattle.Row.Attributes  Attribute = new RM_EndBattle.Row.Attributes(string.Empty);

            public xXorInt            ResultType = (xXorInt)1;  // 1. DB 저장되는 타입 2. View 만 보여주는 타입 
            public xXorInt            VIEWTYPE = (xXorInt)0;        //뷰용 데이터 저장 0 = 없음 , 1 = 보상

            //arena
            public xXorInt            BATTLE = (xXorInt)0;        //배틀카운트
            public xXorInt            WIN = (xXorInt)0;        //승리카운트
            public xXorInt            STRAIGHT = (xXorInt)0;        //연승카운트
            public xXorInt            SUM = (xXorInt)0;        //메달획득수
            public xXorInt            EFFECT = (xXorInt)0;        //이펙트관련



            /// <summary>
            /// xFieldName binds each field to the key wincnt, losecnt or cwincnt in the attribute
            /// data.
            /// </summary>
            [Serializable]
            new public class Attributes : DB_Data.Row.Attributes
            {
                [xFieldName("wincnt")]      public xXorInt WinCount      = (xXorInt)0;         // 승리 Duel Count
                [xFieldName("losecnt")]     public xXorInt LoseCount     = (xXorInt)0;         // 패배 Duel Count

                [xFieldName("cwincnt")]      public xXorInt WinComboCount      = (xXorInt)0;         // 아레나 승리 콤보




                #region Json Data Converter
                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
                #endregion
            }
        }
    }
}
