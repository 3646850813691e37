/*
 * Table of artifact skills, read through the typed indexer. Each row has a name, a skill type, an
 * image, a description, and a value paired with the enum that describes it.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_ArtifactSkillInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>呪物スキル1</T><T>呪物スキル1</T><T>呪物スキルID</T><T>int</T>
		// <T>2</T><T>呪物スキル2</T><T>呪物スキル2</T><T>呪物スキル名</T><T>Local</T>
		// <T>3</T><T>呪物スキル3</T><T>呪物スキル3</T><T>呪物スキルType</T><T>ENUM</T>
		// <T>4</T><T>呪物スキル4</T><T>呪物スキル4</T><T>画像</T><T>STR</T>
		// <T>5</T><T>呪物スキル5</T><T>呪物スキル5</T><T>説明文</T><T>Local</T>
		// <T>6</T><T>呪物スキル6</T><T>呪物スキル6</T><T>Value</T><T>ENUM</T>
		// <T>7</T><T>呪物スキル7</T><T>呪物スキル7</T><T>Value</T><T>int</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt ArtifactSkillID;
			[xLocalization]
			public string Name;
			public Table.Enumerations.ArtifactSkillType ArtifactSkillType;
			public string Image;
			[xLocalization]
			public string Description;
			/// <summary>
			/// SkillValueType and Value fill header columns 6 and 7 together: the enum gives the
			/// kind of value and Value gives the amount.
			/// </summary>
			public Table.Enumerations.SkillValueType SkillValueType;
			public xXorInt Value;
		}

		// シングルトン化
		public static CT_ArtifactSkillInfos I;
		public CT_ArtifactSkillInfos(){}
		/// <summary>
		/// Calls the base setup, then keeps only the first instance that wakes in I.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			if (I == null)
			{
				I = this;
			}
		}
		public new Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}
	}
}
