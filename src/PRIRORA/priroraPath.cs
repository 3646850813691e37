/*
 * Maps each asset category in ePathT to a folder prefix, a PathComp flag, a list of file
 * extensions and a Unity asset type, and builds load paths from them. The constructor fills all
 * three dictionaries at once. GetPath, GetResPath and the WWW-path builders all read the prefixes,
 * so a change made through SetPath flows into every path built afterwards. The WWW builders
 * combine a prefix with DLC pack constants and a platform segment from SSLConvert. GetPathType
 * inverts the prefix map, and the static GetType supplies the asset class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PRIRORA;
using SSL;

namespace PRIRORA
{
	[System.Serializable]
	public class priroraPath
	{
		/// <summary>
		/// Field initializers run before this body, so the three dictionaries already exist when it
		/// fills them. Every prefix set here ends in '/'.
		/// </summary>
		public priroraPath()
		{
			Path[ePathT.Image] = "Image/";
			Path[ePathT.Card] = "Image/Card/";			
			Path[ePathT.Item] = "Image/Item/";
			Path[ePathT.Atlas] = "Image/Atlas/";
			Path[ePathT.Tex2D] = "Image/Texture2D/";
			Path[ePathT.Tex2DMat] = "Image/Texture2D/Material/";
			Path[ePathT.Tex2DBack] = "Image/Texture2D/Back/";
			Path[ePathT.Tex2DBanner] = "Image/Texture2D/Banner/";
			Path[ePathT.Tex2DDungeon] = "Image/Texture2D/Dungeon/";
			Path[ePathT.Tex2DNpc] = "Image/Texture2D/Npc/";
			Path[ePathT.Tex2DTut] = "Image/Texture2D/Tutorial/";
			Path[ePathT.Tex2DWorld] = "Image/Texture2D/World/";
			Path[ePathT.Tex3D] = "Image/Texture3D/";
			Path[ePathT.Prefab] = "Prefab/";
			Path[ePathT.Layout] = "Prefab/Layout/";
			Path[ePathT.Dialog] = "Prefab/Dialog/";
			Path[ePathT.Control] = "Prefab/Control/";
			Path[ePathT.Font] = "Prefab/Font/";
			Path[ePathT.Effect] = "Prefab/Effect/";
			Path[ePathT.Matinee] = "Prefab/Matinee/";
			Path[ePathT.Object] = "Prefab/Object/";
			Path[ePathT.EroScene] = "Prefab/EroScene/";
			Path[ePathT.Sound] = "Sound/";
			Path[ePathT.SoundBG] = "Sound/BG/";
			Path[ePathT.SoundEffect] = "Sound/Effect/";
			Path[ePathT.SoundVoice] = "Sound/Voice/";
			Path[ePathT.Table] = "Table/";
			Path[ePathT.Streaming] = "StreamingAssets/";
			Path[ePathT.StreamingText] = "StreamingText/";
			Path[ePathT.CardPng] = "Image/CardPng/";

			// Card and Layout are the only entries set to false.
			PathComp[ePathT.Image] = true;
			PathComp[ePathT.Card] = false;
			PathComp[ePathT.Item] = true;
			PathComp[ePathT.Atlas] = true;
			PathComp[ePathT.Tex2D] = true;
			PathComp[ePathT.Tex2DMat] = true;
			PathComp[ePathT.Tex2DBack] = true;
			PathComp[ePathT.Tex2DBanner] = true;
			PathComp[ePathT.Tex2DDungeon] = true;
			PathComp[ePathT.Tex2DNpc] = true;
			PathComp[ePathT.Tex2DTut] = true;
			PathComp[ePathT.Tex2DWorld] = true;
			PathComp[ePathT.Tex3D] = true;
			PathComp[ePathT.Prefab] = true;
			PathComp[ePathT.Layout] = false;
			PathComp[ePathT.Dialog] = true;
			PathComp[ePathT.Control] = true;
			PathComp[ePathT.Font] = true;
			PathComp[ePathT.Effect] = true;
			PathComp[ePathT.Matinee] = true;
			PathComp[ePathT.Object] = true;
			PathComp[ePathT.EroScene] = true;
			PathComp[ePathT.Sound] = true;
			PathComp[ePathT.SoundBG] = true;
			PathComp[ePathT.SoundEffect] = true;
			PathComp[ePathT.SoundVoice] = true;
			PathComp[ePathT.Table] = true;
			PathComp[ePathT.Streaming] = true;
			PathComp[ePathT.StreamingText] = true;
			PathComp[ePathT.CardPng] = true;

			// Creates an empty list for every ePathT value from Image up to, but not including,
			// the int 31, so every Add call below finds a list. Font gets no extension added.
			for (ePathT i = ePathT.Image; (int)i < 31; i++) PathExt[i] = new List<string>();
			// Image is the one folder listing both .mat and .prefab, and each sound folder lists
			// three audio formats. Each list keeps the order in which its entries are added.
			PathExt[ePathT.Image].Add(".mat");
			PathExt[ePathT.Image].Add(".prefab");
			PathExt[ePathT.Card].Add(".bytes");
			PathExt[ePathT.Item].Add(".png");
			PathExt[ePathT.Atlas].Add(".prefab");
			PathExt[ePathT.Tex2D].Add(".png");
			PathExt[ePathT.Tex2DMat].Add(".mat");
			PathExt[ePathT.Tex2DBack].Add(".png");
			PathExt[ePathT.Tex2DBanner].Add(".png");
			PathExt[ePathT.Tex2DDungeon].Add(".png");
			PathExt[ePathT.Tex2DNpc].Add(".png");
			PathExt[ePathT.Tex2DTut].Add(".png");
			PathExt[ePathT.Tex2DWorld].Add(".png");
			PathExt[ePathT.Tex3D].Add(".mat");
			PathExt[ePathT.Prefab].Add(".prefab");
			PathExt[ePathT.Layout].Add(".prefab");
			PathExt[ePathT.Dialog].Add(".prefab");
			PathExt[ePathT.Control].Add(".prefab");
			PathExt[ePathT.Effect].Add(".prefab");
			PathExt[ePathT.Matinee].Add(".prefab");
			PathExt[ePathT.Object].Add(".prefab");
			PathExt[ePathT.EroScene].Add(".prefab");
			PathExt[ePathT.Sound].Add(".mp3");
			PathExt[ePathT.Sound].Add(".wav");
			PathExt[ePathT.Sound].Add(".ogg");
			PathExt[ePathT.SoundBG].Add(".mp3");
			PathExt[ePathT.SoundBG].Add(".wav");
			PathExt[ePathT.SoundBG].Add(".ogg");
			PathExt[ePathT.SoundEffect].Add(".mp3");
			PathExt[ePathT.SoundEffect].Add(".wav");
			PathExt[ePathT.SoundEffect].Add(".ogg");
			PathExt[ePathT.SoundVoice].Add(".mp3");
			PathExt[ePathT.SoundVoice].Add(".wav");
			PathExt[ePathT.SoundVoice].Add(".ogg");
			PathExt[ePathT.Table].Add(".prefab");
			PathExt[ePathT.Table].Add(".txt");
			PathExt[ePathT.Streaming].Add(".ogv");
			PathExt[ePathT.Streaming].Add(".mp4");
			PathExt[ePathT.StreamingText].Add(".bytes");
			PathExt[ePathT.CardPng].Add(".png");
		}
		
		/// <summary>
		/// SetPath can overwrite or add an entry at run time, which changes every path built from
		/// that type afterwards.
		/// </summary>
		public Dictionary<ePathT, string> Path = new Dictionary<ePathT, string>();
		public Dictionary<ePathT, bool> PathComp = new Dictionary<ePathT, bool>();
		/// <summary>
		/// Extensions are stored with the leading dot included.
		/// </summary>
		public Dictionary<ePathT, List<string>> PathExt = new Dictionary<ePathT, List<string>>();
		
		/// <summary>
		/// Indexes directly, so a type missing from Path throws KeyNotFoundException. The path
		/// builders below check ContainsKey first and return an empty string instead.
		/// </summary>
		public string GetPath(ePathT path) { return Path[path]; }
		public void SetPath(ePathT path, string selectpath) { Path[path] = selectpath; }		
		/// <summary>
		/// Reverse lookup by exact string match, trailing slash included: "Sound/BG/" yields
		/// SoundBG, while "Sound/BG" yields ePathT.None. With the constructor's values every prefix
		/// is distinct, so at most one key matches.
		/// </summary>
		public ePathT GetPathType(string path) {
			ePathT type = ePathT.None;
			foreach (KeyValuePair<ePathT, string> itr in Path)
				if (path == itr.Value) return itr.Key;
			return type;
		}
		/// <summary>
		/// Maps each type to the Unity asset class its folder holds, for example Card to TextAsset
		/// and Sound to AudioClip. Any value without a case, such as ePathT.None, gives null.
		/// </summary>
		public static Type GetType(ePathT type)
		{
			Type result = null;
			switch(type)
			{
			case ePathT.Image: result = typeof(UnityEngine.Material); break;
			case ePathT.Card: result = typeof(UnityEngine.TextAsset); break;
			case ePathT.Item: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Atlas: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Tex2D: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex2DMat: result = typeof(UnityEngine.Material); break;
			case ePathT.Tex2DBack: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex2DDungeon: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex2DNpc: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex2DWorld: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex2DBanner: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex2DTut: result = typeof(UnityEngine.Texture2D); break;
			case ePathT.Tex3D: result = typeof(UnityEngine.Material); break;
			case ePathT.Prefab: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Layout: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Dialog: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Control: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Font: result = typeof(UnityEngine.Font); break;
			case ePathT.Effect: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Matinee: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Object: result = typeof(UnityEngine.GameObject); break;
			case ePathT.EroScene: result = typeof(UnityEngine.GameObject); break;
			case ePathT.Sound: result = typeof(UnityEngine.AudioClip); break;
			case ePathT.SoundBG: result = typeof(UnityEngine.AudioClip); break;
			case ePathT.SoundEffect: result = typeof(UnityEngine.AudioClip); break;
			case ePathT.SoundVoice: result = typeof(UnityEngine.AudioClip); break;
			// Table is the only case mapped to a type outside UnityEngine.
			case ePathT.Table: result = typeof(Mosframe.xUnityTable); break;
			// Streaming maps to the base UnityEngine.Object rather than a specific asset class.
			case ePathT.Streaming: result = typeof(UnityEngine.Object); break;
			case ePathT.StreamingText: result = typeof(UnityEngine.TextAsset); break;
			case ePathT.CardPng: result = typeof(UnityEngine.Texture2D); break;
			}
			return result;
		}

		/// <summary>
		/// Joins the prefix and file name with no extension appended, so (Card, "c001") gives
		/// "Image/Card/c001".
		/// </summary>
		public string GetResPath(ePathT type, string filename)
		{
			if(!Path.ContainsKey(type))
				return string.Empty;	

			return string.Format( "{0}{1}", GetPath(type), filename);
		}

		/// <summary>
		/// Builds exactly the same string as GetResPath.
		/// </summary>
		public string GetBunPath(ePathT type, string filename)
		{
			if(!Path.ContainsKey(type))
				return string.Empty;	

			return string.Format( "{0}{1}", GetPath(type), filename);
		}

		/// <summary>
		/// Both branches build platform DLC segment + PACK_DLC_INTRO + '/' + folder prefix +
		/// filename + WORD_DLC_EXT. Only non-Streaming types get WORD_PREFIX in front, and
		/// platformPathForDLC always receives an empty string.
		/// </summary>
		public string GetIntroWWWPath(ePathT type, string filename)
		{
			if(!Path.ContainsKey(type))
				return string.Empty;
			
			return type == ePathT.Streaming
				? string.Format( "{0}{1}/{2}{3}{4}", 
				                SSL.SSLConvert.platformPathForDLC(string.Empty),
				                priroraDLC.PACK_DLC_INTRO, 
				                GetPath(type), 
				                filename, 
				                priroraDLC.WORD_DLC_EXT)
					: string.Format( "{0}{1}{2}/{3}{4}{5}", 
				                priroraDLC.WORD_PREFIX,
				                SSL.SSLConvert.platformPathForDLC(string.Empty),
				                priroraDLC.PACK_DLC_INTRO, 
				                GetPath(type), 
				                filename, 
				                priroraDLC.WORD_DLC_EXT);
		}

		/// <summary>
		/// Same layout as GetIntroWWWPath, but with PACK_DLC_GAME as the pack segment, so intro and
		/// game paths for one type differ only there.
		/// </summary>
		public string GetGameWWWPath(ePathT type, string filename)
		{
			if(!Path.ContainsKey(type))
				return string.Empty;
			
			return type == ePathT.Streaming
				? string.Format( "{0}{1}/{2}{3}{4}", 
				                SSL.SSLConvert.platformPathForDLC(string.Empty), 
				                priroraDLC.PACK_DLC_GAME, 
				                GetPath(type), 
				                filename, 
				                priroraDLC.WORD_DLC_EXT)
					: string.Format( "{0}{1}{2}/{3}{4}{5}", 
				                priroraDLC.WORD_PREFIX,
				                SSL.SSLConvert.platformPathForDLC(string.Empty), 
				                priroraDLC.PACK_DLC_GAME, 
				                GetPath(type), 
				                filename, 
				                priroraDLC.WORD_DLC_EXT);
		}
	}	
}
