/*
 * Builds the numeric stat blocks for one battle fighter, either the local player or an enemy.
 * MakePlayer or MakeEnemy loads the level and table rows and writes base stats into statBase with
 * ApplyClassValue. Item, title, trophy, outpost or PVP bonuses are summed into statBase's add*
 * fields, and ApplyStatusExtend then folds those sums into the base stats. Folding before all
 * bonuses are summed drops the later ones, and folding twice applies them twice. sysBattleParty
 * and sysSkillInfo are plain holders linking a card or skill to its table rows and view objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Mosframe;
using Table;
using static Table.Enumerations;
using Dorvaria.Japan;
using SSL;


public class sysBattleFigure
{
    #region Field
    public int Level;
    public PlayerInfos.Record ClassR;
    public Dorvaria.Japan.CT_HolyInfos.Row HolyR;
    public Dorvaria.Japan.CT_HouseInfos.Row HouseR;
    public Dorvaria.Japan.CT_ItemBuffInfos.Row ItemBuffR;
    /// <summary>
    /// Clear on this class does not reset this counter, the level or the table rows; it only zeroes
    /// the two Figure blocks.
    /// </summary>
    public int statTurnSkip = 0;
    /// <summary>
    /// statBase receives the class values and every bonus from MakePlayer or MakeEnemy; statPlay is
    /// a separate block that only Clear touches here.
    /// </summary>
    public Figure statBase = new Figure();
    public Figure statPlay = new Figure();
    /// <summary>
    /// One stat block in three groups: base values from a class record, a resistance plus a skill
    /// row per status effect, and accumulators that ApplyStatusExtend later adds to the base
    /// values.
    /// </summary>
    public class Figure
    {
        #region BaseStat
        public int HP = 0;
        [SerializeField]
        public int _ATK = 0;
        public int DEF = 0;
        public int MMT = 0;
        public float RES = 0;
        public float CP = 0;
        public float CIA = 0;
        public float SR = 0;
        #endregion
        #region AbilityStat
        public float FREEZRES = 0;
        /// <summary>
        /// None of the skill rows is copied by CopyAll or CopyTurn or reset by Clear, so they keep
        /// whatever was assigned to them.
        /// </summary>
        public Dorvaria.Japan.CT_SkillInfos.Row FREEZSKILL = null;
        public float BLINDRES = 0;
        public Dorvaria.Japan.CT_SkillInfos.Row BLINDSKILL = null;
        public float SILENCERES = 0;
        public Dorvaria.Japan.CT_SkillInfos.Row SILENCESKILL = null;
        public float CHARMRES = 0;
        public Dorvaria.Japan.CT_SkillInfos.Row CHARMSKILL = null;
        public float CHAOSRES = 0;
        public Dorvaria.Japan.CT_SkillInfos.Row CHAOSSKILL = null;
        #endregion
        #region FinalStat
        /// <summary>
        /// Flat bonuses are added as they are; the addRate fields are fractions, so 0.15 means +15%
        /// of base HP or ATK.
        /// </summary>
        public int addHP = 0;
        public int addATK = 0;
        public int addDEF = 0;
        public float addRES = 0;
        public float addCP = 0;
        public float addCIA = 0;
        public float addSR = 0;
        public float addRate_HP = 0;
        public float addRate_ATK = 0;
        #endregion
        public int ATK
        {
            get { return _ATK; }
            set { _ATK = value; }
        }

        /// <summary>
        /// Sets only the base values, so it can run after bonuses have been accumulated without
        /// erasing them; resistances and add* fields are left as they are.
        /// </summary>
        public void ApplyClassValue(Table.PlayerInfos.Record input)
        {
            HP = input.HP;
            ATK = input.ATK;
            DEF = input.DEF;
            MMT = input.MMT;
            RES = input.RES;
            CP = input.CP;
            CIA = input.CIA;
            SR = input.SR;
        }

        /// <summary>
        /// Adds title, trophy and every outpost buff on top of the existing sums. Outpost entries
        /// with Oper 1 are percentages scaled by 0.01 and Oper 2 are flat amounts; any other Oper
        /// is ignored. Example: Oper 1, BuffID "1", Value 15 gives addRate_HP += 0.15.
        /// </summary>
        public void AddCharacterStatValue(CharacterRefStatData stat)
        {
            //Title
            addRate_HP += stat.AddTitleHPFloat;
            addRate_ATK += stat.AddTitleATKFloat;
            addHP += stat.AddTitleHP;
            addATK += stat.AddTitleATK;
            addDEF += stat.AddTitleDEF;
            addCP += stat.AddTitleCPFloat;
            addRES += stat.AddTitleRESFloat;
            //Trophy
            addRate_HP += stat.AddTrophyHPFloat;
            addRate_ATK += stat.AddTrophyATKFloat;
            addDEF += stat.AddTrophyDEF;
            addCP += stat.AddTrophyCPFloat;
            //Outpost
            foreach (var item in DB_OutpostMyBuff.I)
            {
                DB_OutpostMyBuff.Row cell = item.Value as DB_OutpostMyBuff.Row;
                var att = cell.Attribute.Buffs;
                for (int i = 0; i < att.Count; ++i)
                {
                    if (att[i].Oper == 1)
                    {
                        SetOutpostBuffRate(att[i].BuffID, att[i].Value * 0.01f);
                    }
                    else if(att[i].Oper == 2)
                    {
                        SetOutpostBuffAdd(att[i].BuffID, att[i].Value);
                    }
                }
            }
        }

        /// <summary>
        /// BuffID "1" and "2" become HP and ATK rates; "3" and any unknown id do nothing. For "4",
        /// "5" and "6" the scaled value goes into the flat CP, SR and RES sums, so
        /// ApplyStatusExtend adds it as an amount instead of multiplying.
        /// </summary>
        protected void SetOutpostBuffRate(string type, float val)
        {
            switch(type)
            {
                case "1":
                    addRate_HP += val;
                    break;
                case "2":
                    addRate_ATK += val;
                    break;
                case "3":
                    break;
                case "4":
                    addCP += val;
                    break;
                case "5":
                    addSR += val;
                    break;
                case "6":
                    addRES += val;
                    break;
            }
        }

        /// <summary>
        /// Only "1" to "3" (HP, ATK, DEF) have an effect; the value is truncated toward zero, so
        /// 12.7 adds 12.
        /// </summary>
        protected void SetOutpostBuffAdd(string type, float val)
        {
            switch (type)
            {
                case "1":
                    addHP += (int)val;
                    break;
                case "2":
                    addATK += (int)val;
                    break;
                case "3":
                    addDEF += (int)val;
                    break;
                case "4":
                    break;
                case "5":
                    break;
                case "6":
                    break;
            }
        }

        /// <summary>
        /// Mirrors the title and trophy part of AddCharacterStatValue for a PVP opponent, with the
        /// double values narrowed to float. It adds no title RES and no outpost buffs.
        /// </summary>
        public void AddEnemyStatValue(BattleData battledata)
        {
            //Title
            addRate_HP += (float)battledata.PVP_AddTitleHPFloat;
            addRate_ATK += (float)battledata.PVP_AddTitleATKFloat;
            addHP += battledata.PVP_AddTitleHP;
            addATK += battledata.PVP_AddTitleATK;
            addDEF += battledata.PVP_AddTitleDEF;
            addCP += (float)battledata.PVP_AddTitleCPFloat;
            //Trophy
            addRate_HP += battledata.PVP_AddTrophyHPFloat;
            addRate_ATK += battledata.PVP_AddTrophyATKFloat;
            addDEF += battledata.PVP_AddTrophyDEF;
            addCP += battledata.PVP_AddTrophyCPFloat;
        }

        /// <summary>
        /// Rates are applied to the base HP and ATK before the flat bonuses, so flat amounts are
        /// never scaled. Example: HP 1000, addRate_HP 0.15, addHP 50 gives 1000 + 150 = 1150, then
        /// 1200. The add* fields are not cleared, so a second call adds everything again.
        /// </summary>
        public void ApplyStatusExtend()
        {
            HP += (int)(HP * addRate_HP);
            ATK += (int)(ATK * addRate_ATK);

            HP += addHP;
            ATK += addATK;
            DEF += addDEF;
            RES += addRES;
            CP += addCP;
            CIA += addCIA;
            SR += addSR;
        }

        /// <summary>
        /// Copies base values and resistances but not the add* sums or skill rows.
        /// </summary>
        public void CopyAll(Figure origin)
        {
            HP = origin.HP;
            MMT = origin.MMT;
            ATK = origin.ATK;
            DEF = origin.DEF;
            RES = origin.RES;
            CP = origin.CP;
            CIA = origin.CIA;
            SR = origin.SR;
            FREEZRES = origin.FREEZRES;
            BLINDRES = origin.BLINDRES;
            SILENCERES = origin.SILENCERES;
            CHARMRES = origin.CHARMRES;
            CHAOSRES = origin.CHAOSRES;
        }
        /// <summary>
        /// Same as CopyAll except HP and MMT, so the target keeps its current HP and MMT across the
        /// copy.
        /// </summary>
        public void CopyTurn(Figure origin)
        {
            ATK = origin.ATK;
            DEF = origin.DEF;
            RES = origin.RES;
            CP = origin.CP;
            CIA = origin.CIA;
            SR = origin.SR;
            FREEZRES = origin.FREEZRES;
            BLINDRES = origin.BLINDRES;
            SILENCERES = origin.SILENCERES;
            CHARMRES = origin.CHARMRES;
            CHAOSRES = origin.CHAOSRES;
        }
        /// <summary>
        /// Zeroes every number in the block, including the accumulators, so bonuses can be rebuilt
        /// from scratch; the skill rows remain.
        /// </summary>
        public void Clear()
        {
            HP = 0;
            ATK = 0;
            DEF = 0;
            MMT = 0;
            RES = 0;
            CP = 0;
            CIA = 0;
            SR = 0;
            FREEZRES = 0;
            BLINDRES = 0;
            SILENCERES = 0;
            CHARMRES = 0;
            CHAOSRES = 0;
            addHP = 0;
            addATK = 0;
            addDEF = 0;
            addRES = 0;
            addCP = 0;
            addCIA = 0;
            addSR = 0;
            addRate_HP = 0;
            addRate_ATK = 0;
        }
    }

    #endregion
    #region Funcs
    /// <summary>
    /// Item buffs are applied before ApplyClassValue, which works because ApplyClassValue only
    /// overwrites base fields. The holy row comes from the leader in deck slot 0. statBase is not
    /// cleared first, so calling this twice doubles the accumulated bonuses.
    /// </summary>
    public void MakePlayer()
    {
        //player stat base data
        Level = (int)DB_Character.O.Level.Value;
        ClassR = DB_Balance.GetPlayerInfo();
        HolyR = CT_HolyInfos.I[(int)RO_Deck.GetLeader(0).GetHolyID()];
        HouseR = CT_HouseInfos.I[(long)DB_Character.O.House.Value];
        //add item stat
        ApplyItemBuff();
        //base setting
        statBase.ApplyClassValue(ClassR);

        //Call RefStat infomation (Title is perm)
        statBase.AddCharacterStatValue(DB_Character.O.GetCharacterRefStatData());
    }

    /// <summary>
    /// Turns the buff of each equipped item into statBase accumulators; a null or empty equipment
    /// map changes nothing. ATK and HP honour the Per/Ab value type, where Per 20 gives a rate of
    /// 0.2. CP, RES and SP are always scaled by 0.01 and DEF is always flat. SP goes into addSR.
    /// </summary>
    void ApplyItemBuff()
    {
        Dictionary<ItemSlotNum, ItemData> useItem = RO_Charm.GetEquipItems();

        if (useItem == null || useItem.Count == 0)
        {
            return;
        }

        // Only slot numbers 1 and 2 are read; other slots in the map are ignored.
        for (int i = 1; i < 3; i++)
        {
            if (false == useItem.ContainsKey((ItemSlotNum)i))
            {
                continue;
            }
            Dorvaria.Japan.CT_ItemInfos.Row itembase = CT_ItemInfos.I[useItem[(ItemSlotNum)i].ItemID];

            if (null != itembase)
            {
                CT_ItemBuffInfos.Row itemBuff = CT_ItemBuffInfos.I[itembase.ItemBuffID];
                if (null != itemBuff)
                {
                    switch (itemBuff.ItemBuffType)
                    {
                        case ItemBuffType.BuffAddATK:
                            {
                                if (ItemBuffValueType.Per == itemBuff.ItemBuffValueType)
                                {
                                    statBase.addRate_ATK += (float)itemBuff.ItemBuffv1 * 0.01f;
                                }
                                if (ItemBuffValueType.Ab == itemBuff.ItemBuffValueType)
                                {
                                    statBase.addATK += (int)itemBuff.ItemBuffv1;
                                }
                            }
                            break;
                        case ItemBuffType.BuffAddCP:
                            {
                                statBase.addCP += (float)itemBuff.ItemBuffv1 * 0.01f;
                            }
                            break;
                        case ItemBuffType.BuffAddDEF:
                            {
                                statBase.addDEF += (int)itemBuff.ItemBuffv1;
                            }
                            break;
                        case ItemBuffType.BuffAddHP:
                            {
                                if (ItemBuffValueType.Per == itemBuff.ItemBuffValueType)
                                {
                                    statBase.addRate_HP += (float)itemBuff.ItemBuffv1 * 0.01f;
                                }
                                if (ItemBuffValueType.Ab == itemBuff.ItemBuffValueType)
                                {
                                    statBase.addHP += (int)itemBuff.ItemBuffv1;
                                }
                            }
                            break;
                        case ItemBuffType.BuffAddRES:
                            {
                                statBase.addRES += (float)itemBuff.ItemBuffv1 * 0.01f;
                            }
                            break;
                        case ItemBuffType.BuffAddSP:
                            {
                                statBase.addSR += (float)itemBuff.ItemBuffv1 * 0.01f;
                            }
                            break;
                    }
                }
            }
        }
    }

    public void MakeEnemy(BattleData battledata)
    {
        // A PVP opponent is built like a player, using its own level, class, holy and house rows
        // plus its title and trophy bonuses. Any other monster gets the shared monster class
        // record and no bonuses.
        if (battledata.MonsterType == Table.Enumerations.MonsterType.AnotherPlayer)
        {
            Level = battledata.PVP_Lv;
            ClassR = DB_Balance.GetPlayerInfo(battledata.PVP_PlayerID);
            HolyR = CT_HolyInfos.I[battledata.PVP_HolyID];
            HouseR = CT_HouseInfos.I[battledata.PVP_HouseID];
            statBase.ApplyClassValue(ClassR);
            statBase.AddEnemyStatValue(battledata);
        }
        else
        {
            // The level comes from the elemental-slot monster and the holy row from its card.
            // HouseR is not assigned in this branch and keeps any earlier value.
            MonsterData monData = battledata.Deck_EnemyMonster[DeckSlotNum.ElementalSlot];
            Dorvaria.Japan.CT_EnemyInfos.Row enemyInfo = CT_EnemyInfos.I[monData.ID];
            CT_CardInfos.Row card = CT_CardInfos.I[enemyInfo.CardID];
            Level = monData.Level;
            ClassR = DB_Balance.GetMonsterInfo();
            HolyR = CT_HolyInfos.I[(int)card.HolyID];
            statBase.ApplyClassValue(ClassR);
        }
    }
    
    /// <summary>
    /// Resets both stat blocks only; Level, the table rows and statTurnSkip keep their values.
    /// </summary>
    public void Clear()
    {
        statBase.Clear();
        statPlay.Clear();
    }
    #endregion
}

/// <summary>
/// Ties one battle participant's network data to its 3D card and 2D thumbnail controllers. Card
/// rows apply to a player card and enemy rows to a monster; all rows start null.
/// </summary>
public class sysBattleParty
{
    public NetData data;
    public ctrlBattle_3DCard card3D;
    public ctrlBattle_CardThumbnail card2D;
    //kind of card      2D 3D
    public eBattlePlayerT       _userType;

    public Dorvaria.Japan.CT_CardInfos.Row _cardInfo = null;
    public Dorvaria.Japan.CT_CardStatInfos.Data _cardStatInfo = null;
    
    public Dorvaria.Japan.CT_EnemyInfos.Row             _monsterInfo = null;
    public Dorvaria.Japan.CT_EnemyStatInfos.Data _monsterStatInfo = null;
    public Dorvaria.Japan.CT_CardRankInfos.Row _RankInfo = null;
    public Dorvaria.Japan.CT_SeasonCardInfos.Row _SeasonInfo = null;
}

/// <summary>
/// Describes one skill attached to a deck slot, with its priority, a probability-like value and a
/// link flag; numbers start at 0 and isLink at false.
/// </summary>
public class sysSkillInfo
{
    public SSL.DeckSlotNum      deckIndex;
    public int              skillID         = 0;
    public int              skillPriority   = 0;
    public int              skillProbe      = 0;
    public bool             isLink          = false;
}
