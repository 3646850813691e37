using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_SkillEffectInfos.Row))]
	public class CT_SkillEffectInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt SkillEffectID;
			public string SkillIcon;
			public string BuffIcon;
			public string EffectSpawn;
			public string EffectAction;
			public string EffectDamage;
			public string RaidEffect;
			public string BadCondition;
			public string RaidBadCondition;
			public xXorInt EffectDamageCnt;
			public string SpawnAnimation;
			public string ActionAnimation;
			public string DamageAnimation;
			/// <summary>
			/// SoundSpawn, SoundAction, SoundDamage and ResistSound all point at CT_SoundInfos rows
			/// by their Index value.
			/// </summary>
			[Mosframe.xTableLink(typeof(CT_SoundInfos), "Index")]
			public xXorInt SoundSpawn;
			[Mosframe.xTableLink(typeof(CT_SoundInfos), "Index")]
			public xXorInt SoundAction;
			[Mosframe.xTableLink(typeof(CT_SoundInfos), "Index")]
			public xXorInt SoundDamage;
			public string EffectResist;
			[Mosframe.xTableLink(typeof(CT_SoundInfos), "Index")]
			public xXorInt ResistSound;
		}
		public static CT_SkillEffectInfos I;
		public CT_SkillEffectInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_SkillEffectInfos.Row this[long Key]
		{
			get{ return (CT_SkillEffectInfos.Row)base[Key]; }
		}
	}
}
