/*
 * Declares the lobby banner table on top of DB_Banner, along with the string constants for view
 * types, commands, targets and image sources. The Row's Name setter folds every view type that
 * begins with SideScroll into that one value. The first instance to wake becomes I.
 */
using UnityEngine;
using System;
using Mosframe;  // Jsonクラスを使うのに必要

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_LobbyBanner.Row))]
	public class DB_LobbyBanner : DB_Banner 
	{
		public static DB_LobbyBanner I;
		public DB_LobbyBanner() : base() {}
		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}
		//=========================================================================
		new public Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}
		//=========================================================================
		public class VIEW_TYPE
		{
			public const string LOCK			= "Lock";
			public const string SIDE_SCROLL		= "SideScroll";
			public const string WEEK_DAILY 		= "Daily";
			public const string HOLY			= "HolyDungeon";
		}
		public class COMMAND
		{
			public const string LAYER_MOVE		= "LayerMove";
			public const string OPEN_WEB		= "Web";
		}
		public class TARGET_TYPE
		{
			public const string EVENT_DUNGEON			= "EventDungeonList";
			public const string WEEK_DAILY_DUNGEON		= "DailyDungeon";
			public const string PAGE					= "Page";
			public const string URL						= "URL";
		}
		public class TARGET_VALUE
		{
			public const string GACHA					= "Gacha";
			public const string SHOP					= "Shop";
			public const string ACHIEVEMENT				= "Achievement";
			public const string COLLECTION				= "collection";
			public const string OPTION					= "Option";
			public const string ARENA					= "Arena";
			public const string WORLD_MAP				= "WorldMap";
			public const string OCCUPATION				= "Occupation";	
		}
		public class IMAGE_TYPE
		{
			public const string LOCAL	= "path";
			public const string URL		= "url";
		}
		//=========================================================================
		[System.Serializable]
		public class Row : DB_Banner.Row
		{
			/// <summary>
			/// Backing store for Name. Because the Name below hides the base one with new, writes
			/// made through a DB_Banner.Row reference go to the base property, not here.
			/// </summary>
			public string 	  ViewType			= string.Empty;
			new public string Name				{ get { return ViewType; } 
												  // The prefix test ignores case, so
												  // "sidescroll_event" is stored as "SideScroll" while
												  // "Daily" is kept as given; a null value throws on
												  // StartsWith.
												  set { ViewType = (value.StartsWith (VIEW_TYPE.SIDE_SCROLL, StringComparison.OrdinalIgnoreCase)) ? VIEW_TYPE.SIDE_SCROLL : value; } }
		
											  public Attributes Attribute		= new Attributes(string.Empty);
			[Serializable]
			public class Attributes : DB_Banner.Row.Attributes
			{
										public 	int					Order		= 0;
										public 	string				Command		= string.Empty;
										public 	string				TargetType 	= string.Empty;
										public 	string				TargetValue	= string.Empty;
				public Attributes(string JsonString) : base(JsonString) { }
				public Attributes(xJsonData JsonData) : base(JsonData)  { }
			}
		}
	}
}
