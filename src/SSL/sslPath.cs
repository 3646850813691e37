using System;
using System.Collections.Generic;
using UnityEngine;

namespace SSL
{
	/// <summary>
	/// Maps each ePathT to its folder under the resource root and to the engine type its assets
	/// load as. Every folder ends in "/", so a path is folder and file name joined.
	/// </summary>
	[Serializable]
	public class sslPath
	{
		public Dictionary<ePathT, string> Path = new Dictionary<ePathT, string>()
		{
			{ ePathT.Image, "Image/" },
			{ ePathT.Card, "Image/Card/" },
			{ ePathT.Item, "Image/Item/" },
			{ ePathT.Atlas, "Image/Atlas/" },
			{ ePathT.Tex2D, "Image/Texture2D/" },
			{ ePathT.Tex2DMat, "Image/Texture2D/Material/" },
			{ ePathT.Tex2DBack, "Image/Texture2D/Back/" },
			{ ePathT.Tex2DBanner, "Image/Texture2D/Banner/" },
			{ ePathT.Tex2DDungeon, "Image/Texture2D/Dungeon/" },
			{ ePathT.Tex2DNpc, "Image/Texture2D/Npc/" },
			{ ePathT.Tex2DTut, "Image/Texture2D/Tutorial/" },
			{ ePathT.Tex2DWorld, "Image/Texture2D/World/" },
			{ ePathT.Tex3D, "Image/Texture3D/" },
			{ ePathT.Prefab, "Prefab/" },
			{ ePathT.Layout, "Prefab/Layout/" },
			{ ePathT.Dialog, "Prefab/Dialog/" },
			{ ePathT.Control, "Prefab/Control/" },
			{ ePathT.Font, "Prefab/Font/" },
			{ ePathT.Effect, "Prefab/Effect/" },
			{ ePathT.Matinee, "Prefab/Matinee/" },
			{ ePathT.Object, "Prefab/Object/" },
			{ ePathT.EroScene, "Prefab/EroScene/" },
			{ ePathT.Sound, "Sound/" },
			{ ePathT.SoundBG, "Sound/BG/" },
			{ ePathT.SoundEffect, "Sound/Effect/" },
			{ ePathT.SoundVoice, "Sound/Voice/" },
			{ ePathT.Table, "Table/" },
			{ ePathT.Streaming, "StreamingAssets/" },
			{ ePathT.StreamingText, "StreamingText/" },
			{ ePathT.CardPng, "Image/CardPng/" },
		};

		/// <summary>
		/// The resource path of a file, e.g. Card with "a01" gives "Image/Card/a01"; empty for a
		/// kind without a folder.
		/// </summary>
		public string GetResPath(ePathT type, string filename)
		{
			string folder;
			return Path.TryGetValue(type, out folder) ? folder + filename : string.Empty;
		}

		/// <summary>
		/// The path of a file inside an asset bundle pack; the same as GetResPath.
		/// </summary>
		public string GetBunPath(ePathT type, string filename)
		{
			return GetResPath(type, filename);
		}

		/// <summary>
		/// The engine type that assets of a kind load as; null for None.
		/// </summary>
		public static Type GetType(ePathT type)
		{
			switch (type)
			{
			case ePathT.Image: case ePathT.Tex2DMat: case ePathT.Tex3D:
				return typeof(Material);
			case ePathT.Card: case ePathT.StreamingText:
				return typeof(TextAsset);
			case ePathT.Item: case ePathT.Tex2D: case ePathT.Tex2DBack: case ePathT.Tex2DBanner:
			case ePathT.Tex2DDungeon: case ePathT.Tex2DNpc: case ePathT.Tex2DTut: case ePathT.Tex2DWorld:
			case ePathT.CardPng:
				return typeof(Texture2D);
			case ePathT.Atlas: case ePathT.Prefab: case ePathT.Layout: case ePathT.Dialog:
			case ePathT.Control: case ePathT.Effect: case ePathT.Matinee: case ePathT.Object:
			case ePathT.EroScene:
				return typeof(GameObject);
			case ePathT.Font:
				return typeof(Font);
			case ePathT.Sound: case ePathT.SoundBG: case ePathT.SoundEffect: case ePathT.SoundVoice:
				return typeof(AudioClip);
			case ePathT.Table:
				return typeof(Mosframe.xUnityTable);
			case ePathT.Streaming:
				return typeof(UnityEngine.Object);
			}
			return null;
		}
	}
}
