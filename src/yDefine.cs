/*
 * Shared definitions: the app package name, the anchor choices read by yAnchor (None plus nine
 * positions), and crafting states.
 */
using UnityEngine;

	public static class GAC
	{
		public const string package_name = "com.torvatra.games.android.dorvaria";		
	}

	public enum yANCHOR 		
	{
		None,
		LeftTop,	Left,		LeftBottom,
		Top,		Center,		Bottom,
		RightTop,	Right,		RightBottom
	};

	public enum CRAFT_STATE
	{
		DEFAULT,
		CAN_CRAFT,
		CAN_FINISH,
		CAN_RECEIVE,
		CAN_NOT_USE,
	};
