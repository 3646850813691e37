// NGUI stand-in: Localization, the key -> text table. Load(TextAsset) reads NGUI's dictionary
// format: one "key = value" a line, "//" comment lines skipped, "\n" in a value is a line break.
using System.Collections.Generic;
using UnityEngine;

static public class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// The loaded language: the name of the table last loaded.
	static public string language { get; private set; }

	static public void Load (TextAsset asset)
	{
		if (asset == null) return;
		Dictionary<string, string> dict = new Dictionary<string, string>();
		string text = asset.text ?? "";
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			string val = line.Substring(eq + 1);
			if (val.StartsWith(" ")) val = val.Substring(1);
			dict[key] = val.TrimEnd().Replace("\\n", "\n");
		}
		mDictionary = dict;
		language = asset.name;
	}

	/// The text for the key in the loaded table; the key itself when the table lacks it.
	static public string Get (string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string val;
		if (mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}

static public class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	/// Font size used by CalculatePrintedSize (set from the label being measured).
	static public int fontSize = 16;

	/// Size the text takes when printed: a full-width character is fontSize wide, a narrow one
	/// half that; each line is fontSize high.
	static public Vector2 CalculatePrintedSize (string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float maxWidth = 0f;
		string[] lines = StripSymbols(text).Split('\n');
		foreach (string line in lines)
		{
			float w = 0f;
			foreach (char c in line) w += c < 0x2E80 ? fontSize * 0.5f : fontSize;
			if (w > maxWidth) maxWidth = w;
		}
		return new Vector2(maxWidth, lines.Length * fontSize);
	}

	/// The text without NGUI's markup: colours [rrggbb] / [rrggbbaa] / [-], and [b] [i] [u] [s]
	/// [sub] [sup] [c] [url=...] with their closing tags.
	static public string StripSymbols (string text)
	{
		if (text == null) return null;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[')
			{
				int len = SymbolLength(text, i);
				if (len > 0) { i += len; continue; }
			}
			sb.Append(text[i++]);
		}
		return sb.ToString();
	}

	static int SymbolLength (string text, int i)
	{
		int end = text.IndexOf(']', i);
		if (end < 0) return 0;
		string tag = text.Substring(i + 1, end - i - 1);
		switch (tag)
		{
			case "-": case "b": case "i": case "u": case "s": case "c": case "sub": case "sup":
			case "/b": case "/i": case "/u": case "/s": case "/c": case "/sub": case "/sup": case "/url":
				return end - i + 1;
		}
		if (tag.StartsWith("url=")) return end - i + 1;
		if (tag.Length == 6 || tag.Length == 8)
		{
			foreach (char c in tag)
				if (!System.Uri.IsHexDigit(c)) return 0;
			return end - i + 1;
		}
		return 0;
	}
}
