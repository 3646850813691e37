using UnityEngine;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_SkillDescription.Row))]
	public class CT_SkillDescription : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			/// <summary>
			/// Compared for equality with CT_SkillInfos.Row.SkillType. Several rows may share a
			/// value, but GetSkillDescription only keeps the text from the last one it enumerates.
			/// </summary>
			public SkillAffectType SkillType;
			/// <summary>
			/// The template text may hold the tokens \p, \s, \d, \b and \m, each a backslash
			/// followed by a letter, which GetSkillDescription replaces.
			/// </summary>
			[Mosframe.xLocalization]
			public string Description;
		}
		/// <summary>
		/// Set by the first instance whose Awake runs and null until then; a later instance leaves
		/// it unchanged.
		/// </summary>
		public static CT_SkillDescription I;
		public CT_SkillDescription()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			// The null check keeps the first registered instance even when another object of this
			// type awakes afterwards.
			if (I == null)
				I = this;
		}
		/// <summary>
		/// Hides the base indexer with a typed one. The cast throws InvalidCastException if the
		/// stored row is of another type, and a null from base stays null.
		/// </summary>
		public new CT_SkillDescription.Row this[long Key]
		{
			get{ return (CT_SkillDescription.Row)base[Key]; }
		}

		/// <summary>
		/// Scans every row instead of stopping at the first hit, so with duplicate SkillType rows
		/// the last one in enumeration order wins; with no match the result is an empty string.
		/// Example: the template "Deals \s% for \d turns" with SkillType DA, SkillValue 0.25 and
		/// Duration 2 becomes "Deals 25% for 2 turns".
		/// </summary>
		public string GetSkillDescription(CT_SkillInfos.Row skillinfo)
		{
			string strValue = string.Empty;
			foreach (var row in this)
			{
				// The cast assumes every stored row is a CT_SkillDescription.Row.
				CT_SkillDescription.Row sk = (CT_SkillDescription.Row)row.Value;
				if(sk.SkillType == skillinfo.SkillType)
				{
					// Each match restarts from the raw template, so text built for an earlier
					// matching row is discarded.
					strValue = sk.Description;
					strValue = strValue.Replace("\\p",skillinfo.Probe);
					// \s gets the SkillValue formatted by CalculateSkillValue. For types that
					// method maps to an empty string, the token disappears from the text.
					strValue = strValue.Replace("\\s" ,CalculateSkillValue(skillinfo));
					strValue = strValue.Replace("\\d" ,skillinfo.Duration);
					// \b uses CalculateBuffValue, whose type groups differ from those for \s, so
					// one type can show a raw skill value next to a percentage buff value.
					strValue = strValue.Replace("\\b" ,CalculateBuffValue(skillinfo));
					strValue = strValue.Replace("\\m" ,skillinfo.DotMaxDmg);
				}
			}
			return strValue;
		}
        /// <summary>
        /// Chooses how SkillValue is shown by SkillType: an empty string, the raw value, or the
        /// value times 100. A type listed in no case, such as BuffEVA, leaves skillvalue at 0 and
        /// returns "0" instead of an empty string.
        /// </summary>
        public string CalculateSkillValue( CT_SkillInfos.Row skillinfo)
        {
            float skillvalue = 0;
            switch (skillinfo.SkillType)
            {
                // Returning string.Empty here, rather than leaving skillvalue at 0, is what
                // separates these listed no-value types from unlisted ones, which print "0".
                case SkillAffectType.DotBlood:
                case SkillAffectType.DotBurns:
                case SkillAffectType.DotSucking:
                case SkillAffectType.DotFrozen:
                case SkillAffectType.DotPoison:
                case SkillAffectType.DeckHeal:
                case SkillAffectType.CardHeal:
                case SkillAffectType.DotDeckHeal:
                case SkillAffectType.DotCardHeal:
                case SkillAffectType.BuffATK:
                case SkillAffectType.BuffDEF:
                case SkillAffectType.BuffCP:
                case SkillAffectType.BuffAbsorb:
                case SkillAffectType.BuffDeckShield:
                case SkillAffectType.BuffCardShield:
                case SkillAffectType.DeBuffATK:
                case SkillAffectType.DeBuffDEF:
                case SkillAffectType.DeBuffCP:
                case SkillAffectType.DeBuffSP:
                case SkillAffectType.NormalAttack:
                case SkillAffectType.DADot:
                case SkillAffectType.CADot:
                case SkillAffectType.BuffReflect:
                case SkillAffectType.AbsorbShield:
                case SkillAffectType.BuffCardATK:
                    return string.Empty;
                // Copied unscaled, so a SkillValue of 15 prints "15".
                case SkillAffectType.CA:
                case SkillAffectType.CABlood:
                case SkillAffectType.CABurns:
                case SkillAffectType.CASucking:
                case SkillAffectType.CAFrozen:
                case SkillAffectType.CAPoison:
                case SkillAffectType.AffectClear:
                case SkillAffectType.DeBuffSpell:
                case SkillAffectType.CABlind:
                case SkillAffectType.Cleansing:
                case SkillAffectType.CAPass:
                case SkillAffectType.CACharm:
                case SkillAffectType.CASilence:
                case SkillAffectType.CAChaos:
                case SkillAffectType.PSDefResAb:
                case SkillAffectType.CAHPATK:
                case SkillAffectType.CAMMT:
                case SkillAffectType.CACriBlood:
                case SkillAffectType.CACriBurn:
                case SkillAffectType.CACriPoison:
                case SkillAffectType.CAUpBlood:
                case SkillAffectType.CAUpPoison:
                case SkillAffectType.CAUpBurns:
                case SkillAffectType.CAPHHA:
                case SkillAffectType.CAEHHA:
                case SkillAffectType.CAEHLA:
                case SkillAffectType.CAPHLA:
                    skillvalue = skillinfo.SkillValue;
                    break;
                // Scaled by 100, so a SkillValue of 0.25 prints "25". CAMMT sits in the unscaled
                // group and DAMMT here, so the same SkillValue shows differently for the two.
                case SkillAffectType.DA:
                case SkillAffectType.DABlood:
                case SkillAffectType.DABurns:
                case SkillAffectType.DASucking:
                case SkillAffectType.DAFrozen:
                case SkillAffectType.DAPoison:
                case SkillAffectType.DABlind:
                case SkillAffectType.PSFrozenRes:
                case SkillAffectType.PSBlindRes:
                case SkillAffectType.PSSilenceRes:
                case SkillAffectType.PSChaosRes:
                case SkillAffectType.PSCharmRes:
                case SkillAffectType.DAPass:
                case SkillAffectType.DACharm:
                case SkillAffectType.DASilence:
                case SkillAffectType.DAChaos:
                case SkillAffectType.BuffBlindRes:
                case SkillAffectType.BuffChaosRes:
                case SkillAffectType.BuffCharmRes:
                case SkillAffectType.BuffSilenceRes:
                case SkillAffectType.BuffFrozenRes:
                case SkillAffectType.PSDefResPer:
                case SkillAffectType.BuffRES:
                case SkillAffectType.DAHPATK:
                case SkillAffectType.DAMMT:
                case SkillAffectType.PSAllRes:
                case SkillAffectType.PSATK:
                case SkillAffectType.PSMaxHP:
                case SkillAffectType.DACriBlood:
                case SkillAffectType.DACriBurn:
                case SkillAffectType.DACriPoison:
                case SkillAffectType.PSCP:
                case SkillAffectType.PSEVA:
                case SkillAffectType.DAPHHA:
                case SkillAffectType.DAEHHA:
                case SkillAffectType.DAEHLA:
                case SkillAffectType.DAPHLA:
                    skillvalue = skillinfo.SkillValue * 100;
                    break;
            }
            // float.ToString follows the current culture, so a fractional result uses the device's
            // decimal separator.
            return  skillvalue.ToString();
        }

        /// <summary>
        /// Same pattern as CalculateSkillValue but for BuffValue, with a fourth group scaled by
        /// 0.1. The groups differ from the skill method: BuffDEF shows an empty SkillValue but an
        /// unscaled BuffValue. Unlisted types such as PSDefResAb return "0".
        /// </summary>
        public string CalculateBuffValue(CT_SkillInfos.Row skillinfo)
        {
            float buffvalue = 0;
            switch (skillinfo.SkillType)
            {
                // These types return an empty string, which drops the \b token from the text.
                case SkillAffectType.DotBlood:
                case SkillAffectType.DotBurns:
                case SkillAffectType.DotSucking:
                case SkillAffectType.DotFrozen:
                case SkillAffectType.DotPoison:
                case SkillAffectType.AffectClear:
                case SkillAffectType.NormalAttack:
                case SkillAffectType.DeBuffSpell:
                case SkillAffectType.Cleansing:
                case SkillAffectType.PSFrozenRes:
                case SkillAffectType.PSBlindRes:
                case SkillAffectType.PSSilenceRes:
                case SkillAffectType.PSChaosRes:
                case SkillAffectType.PSCharmRes:
                case SkillAffectType.DAPass:
                case SkillAffectType.CAPass:
                case SkillAffectType.DASilence:
                case SkillAffectType.CASilence:
                    return string.Empty;
                // Unscaled, so a BuffValue of 3 prints "3".
                case SkillAffectType.CA:
                case SkillAffectType.CABlood:
                case SkillAffectType.CABurns:
                case SkillAffectType.CASucking:
                case SkillAffectType.CAFrozen:
                case SkillAffectType.CAPoison:
                case SkillAffectType.BuffDEF:
                case SkillAffectType.BuffCP:
                case SkillAffectType.DeBuffDEF:
                case SkillAffectType.CADot:
                case SkillAffectType.BuffBlindRes:
                case SkillAffectType.BuffChaosRes:
                case SkillAffectType.BuffCharmRes:
                case SkillAffectType.BuffSilenceRes:
                case SkillAffectType.BuffFrozenRes:
                case SkillAffectType.CAHPATK:
                case SkillAffectType.CACriBlood:
                case SkillAffectType.CACriBurn:
                case SkillAffectType.CACriPoison:
                case SkillAffectType.CAUpBlood:
                case SkillAffectType.CAUpPoison:
                case SkillAffectType.CAUpBurns:
                case SkillAffectType.CAPHHA:
                case SkillAffectType.CAEHHA:
                case SkillAffectType.CAEHLA:
                case SkillAffectType.CAPHLA:
                    buffvalue = skillinfo.BuffValue;
                    break;
                // Times 100, so a BuffValue of 0.5 prints "50".
                case SkillAffectType.DA:
                case SkillAffectType.DABlood:
                case SkillAffectType.DABurns:
                case SkillAffectType.DASucking:
                case SkillAffectType.DAFrozen:
                case SkillAffectType.DAPoison:
                case SkillAffectType.DeckHeal:
                case SkillAffectType.CardHeal:
                case SkillAffectType.DotDeckHeal:
                case SkillAffectType.DotCardHeal:
                case SkillAffectType.BuffATK:
                case SkillAffectType.BuffAbsorb:
                case SkillAffectType.BuffDeckShield:
                case SkillAffectType.BuffCardShield:
                case SkillAffectType.DeBuffATK:
                case SkillAffectType.DeBuffCP:
                case SkillAffectType.DeBuffSP:
                case SkillAffectType.DADot:
                case SkillAffectType.BuffReflect:
                case SkillAffectType.DABlind:
                case SkillAffectType.CABlind:
                case SkillAffectType.DACharm:
                case SkillAffectType.CACharm:
                case SkillAffectType.DAChaos:
                case SkillAffectType.CAChaos:
                case SkillAffectType.AbsorbShield:
                case SkillAffectType.BuffEVA:
                case SkillAffectType.BuffRES:
                case SkillAffectType.BuffCardATK:
                case SkillAffectType.DAHPATK:
                case SkillAffectType.DAPHHA:
                case SkillAffectType.DAEHHA:
                case SkillAffectType.DAEHLA:
                case SkillAffectType.DAPHLA:
                    buffvalue = skillinfo.BuffValue * 100;
                    break;
                // Times 0.1f, so a BuffValue of 50 prints "5".
                case SkillAffectType.CAMMT:
                case SkillAffectType.DAMMT:
                    buffvalue = skillinfo.BuffValue * 0.1f;
                    break;
            }
            return  buffvalue.ToString();
        }
	}
}
