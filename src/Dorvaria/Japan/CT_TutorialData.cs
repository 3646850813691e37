/*
 * Holds the tutorial script as rows keyed by Index. Each row is a command with two string
 * parameters plus presentation settings: save point, fade, click, NPC speech and voice, a hole
 * rectangle, an optional image and an optional guide effect.
 */
using UnityEngine;
using static Table.Enumerations;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_TutorialData.Row))]
	public class CT_TutorialData : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt Index;
			public eTutCmd  Cmd;
			public string ParamCmd1;
			public string ParamCmd2;
			public eTutSavePoint SavePoint;
			public eTutFade Fade;
			/// <summary>
			/// FadeDuring is a plain float, unlike the other numeric columns in this row.
			/// </summary>
			public float FadeDuring;
			public eTutClick Click;
			public eTutNpc Npc;
			public eTutPosition NpcPos;
			[Mosframe.xLocalization]
			public string NpcName;
			[Mosframe.xLocalization]
			public string NpcSpeech;
			public xXorInt NpcVoice;
			public bool IsBlock;
			/// <summary>
			/// The hole is given by its center point plus a width and height, not by a corner.
			/// </summary>
			public xXorInt HoleCenterX;
			public xXorInt HoleCenterY;
			public xXorInt HoleWidth;
			public xXorInt HoleHeight;
			public string HoleOutColor;
			public bool IsImage;
			public string Image;
			public xXorInt ImageSound;
			public xXorInt ImageWidth;
			public xXorInt ImageHeight;
			public string ImageEffect;
			public xXorFloat ImageScrollX;
			public xXorFloat ImageScrollY;
			public bool IsGuidEffect;
			public string GuidEffect;
			public xXorInt GuidEffectX;
			public xXorInt GuidEffectY;
			public xXorInt GuidEffectSound;
				
		}
		public static CT_TutorialData I;
		public CT_TutorialData()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_TutorialData.Row this[long Key]
		{
			get{ return (CT_TutorialData.Row)base[Key]; }
		}
	}
}
