/*
 * Describes sound entries keyed by Index, the column that the sound fields of CT_SkillEffectInfos
 * link to. Each row carries loading, looping, volume, bundle and type settings and a localized
 * name.
 */
using UnityEngine;
using static Table.Enumerations;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_SoundInfos.Row))]
	public class CT_SoundInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt Index;
			public bool Loaded;
			public bool Loop;
			public xXorFloat Volume;
			public bool Bundle;
			public SoundType  Type;
			[Mosframe.xLocalization]
			public string Name;
		}
		public static CT_SoundInfos I;
		public CT_SoundInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_SoundInfos.Row this[long Key]
		{
			get{ return (CT_SoundInfos.Row)base[Key]; }
		}
	}
}
