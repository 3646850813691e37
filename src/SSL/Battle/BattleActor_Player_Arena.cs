/*
 * Arena player actor whose stat bonuses come only from elemental, artifact, title and trophy
 * buffs. Each source is merged into one BuffType dictionary, and every flat and rate entry is then
 * copied into the matching Add property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SSL.Battle
{
    ///<summary>
    ///プレイヤーのバトルアクタークラス
    ///</summary>
    public class BattleActor_Player_Arena : BattleActor_Player
    {
        private int curDamagedValue; //スキル20(怒りの段階)で使用

        ///<summary>
        ///コンストラクタ
        ///</summary>
        public BattleActor_Player_Arena(BattleManager manager, Dictionary<DeckSlotNum, InventoryData> deck) : base(manager, deck, null)
        {}

        /// <summary>
        /// 称号・トロフィー毎の補正追加
        /// </summary>
        /// <param name="playerR">プレイヤー情報</param>
        protected override void CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(Dorvaria.Japan.DB_Balance.Row.Attributes playerR)
        {
            //BuffType型をキーとするDictionaryを新規作成する。
            var buff = GetNewBuffDic();

            //相性補正値を追加します
            AddBuffAttr(GetElementalBuff(), ref buff);

            //各値をBuffType型をキーとするDictionaryで取得できるように修正していく
            AddBuffAttr(GetArtifactBuff(), ref buff);

            // All four sources write into the same dictionary passed by ref, so the values read
            // below are the combined result.
            AddBuffAttr(GetTitleBuff(), ref buff);

            AddBuffAttr(GetTrophyBuff(), ref buff);
            
            // The indexer throws KeyNotFoundException if a key is absent, so the dictionary from
            // GetNewBuffDic must hold every BuffType read here.
            AddHp = buff[BuffType.ADD_HP];
            AddAtk = buff[BuffType.ADD_ATK];
            AddDp = buff[BuffType.ADD_DP];
            AddCp = buff[BuffType.ADD_CP];
            AddCia = buff[BuffType.ADD_CIA];
            AddEva = buff[BuffType.ADD_EVA];
            AddSr = buff[BuffType.ADD_SR];

            AddHpRate = buff[BuffType.ADD_HP_RATE];
            AddAtkRate = buff[BuffType.ADD_ATK_RATE];
            AddDpRate = buff[BuffType.ADD_DP_RATE];
            AddCpRate = buff[BuffType.ADD_CP_RATE];
            AddCiaRate = buff[BuffType.ADD_CIA_RATE];
            AddEvaRate = buff[BuffType.ADD_EVA_RATE];
            AddSrRate = buff[BuffType.ADD_SR_RATE];
        }
    }
}
