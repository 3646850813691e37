/*
 * Holds typed preference values in static dictionaries shared by every subclass. Infos maps each
 * key to its type, and that type picks the int, float or string table. Subclasses fill the tables
 * in MakeTable. BatchLoad reads saved values through CryptUtil for keys that exist in PlayerPrefs,
 * and BatchSave writes every key and then calls PlayerPrefs.Save. Get and Set touch only the
 * in-memory tables. Because the tables are static, sslConfigOption and sslConfigPlayer share one
 * key space, and registering the same key twice overwrites the first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class sslConfigPref : sslConfigUnit
{
	/// <summary>
	/// Static, so every instance and subclass reads and writes the same tables.
	/// </summary>
	static protected Dictionary<string, System.Type> Infos = new Dictionary<string, System.Type>();

	static protected Dictionary<string, int> intDB = new Dictionary<string, int>();
	static protected Dictionary<string, string> strDB = new Dictionary<string, string>();
	static protected Dictionary<string, float> floatDB = new Dictionary<string, float>();

	public static bool Contains(string key)
	{
		if (!Infos.ContainsKey(key))
			return false;

		return true;
	}

	public sslConfigPref() : base() {}

	public static bool BatchSave()
	{
		foreach (KeyValuePair<string, System.Type> pair in Infos)
		{
			// Boolean and Int32 both use intDB, and Double uses floatDB; a key registered in Infos
			// with no entry in the matching table makes the indexer throw here. Types with other
			// TypeCodes are skipped.
			switch (System.Type.GetTypeCode(pair.Value))
			{
				case System.TypeCode.Single:
				case System.TypeCode.Double:
					CryptUtil.SetFloat(pair.Key, floatDB[pair.Key]);
					break;
				case System.TypeCode.Boolean:
				case System.TypeCode.Int32:
					CryptUtil.SetInt(pair.Key, intDB[pair.Key]);
					break;
				case System.TypeCode.String:
					CryptUtil.SetString(pair.Key, strDB[pair.Key]);
					break;
			}
		}

		// Writes the CryptUtil settings above to storage in one step.
		PlayerPrefs.Save();

		return true;
	}

	public static bool BatchLoad()
	{
		foreach (KeyValuePair<string, System.Type> pair in Infos)
		{
			// Checks the key produced by CryptUtil.GetKey, not the raw name; keys with no saved
			// value keep their MakeTable defaults.
			if (!PlayerPrefs.HasKey(CryptUtil.GetKey(pair.Key)))
				continue;

			switch (System.Type.GetTypeCode(pair.Value))
			{
				case System.TypeCode.Single:
				case System.TypeCode.Double:
					floatDB[pair.Key] = CryptUtil.GetFloat(pair.Key, 0.0f);
					break;
				case System.TypeCode.Boolean:
				case System.TypeCode.Int32:
					intDB[pair.Key] = CryptUtil.GetInt(pair.Key, 0);
					break;
				case System.TypeCode.String:
					strDB[pair.Key] = CryptUtil.GetString(pair.Key, string.Empty);
					break;
			}
		}

		return true;
	}

	/// <summary>
	/// Resets every key to 0, 0.0 or empty rather than to its MakeTable default, e.g. NeverSleep
	/// goes from 1 to 0, and then saves.
	/// </summary>
	public static void BatchReset()
	{
		foreach (KeyValuePair<string, System.Type> pair in Infos)
		{
			switch (System.Type.GetTypeCode(pair.Value))
			{
				case System.TypeCode.Single:
				case System.TypeCode.Double:
					floatDB[pair.Key] = 0.0f;
					CryptUtil.SetFloat(pair.Key, floatDB[pair.Key]);
					break;
				case System.TypeCode.Boolean:
				case System.TypeCode.Int32:
					intDB[pair.Key] = 0;
					CryptUtil.SetInt(pair.Key, intDB[pair.Key]);
					break;
				case System.TypeCode.String:
					strDB[pair.Key] = string.Empty;
					CryptUtil.SetString(pair.Key, strDB[pair.Key]);
					break;
			}
		}

		PlayerPrefs.Save();
	}
	
	public virtual void MakeTable()
	{
	}

	public virtual void LoadedApply()
	{
	}

	public virtual void LoadedApplyParam(int Opt)
    {
    }

    /// <summary>
    /// An unregistered key yields int.MinValue, which callers can tell apart from a stored 0.
    /// </summary>
    public static void Get(string opt, out int value)
	{
		string key = opt.ToString();
		if (intDB.ContainsKey(key))
			value = intDB[key];
		else
			value = int.MinValue;
	}

	/// <summary>
	/// An unregistered key yields NaN.
	/// </summary>
	public static void Get(string opt, out float value)
	{
		string key = opt.ToString();
		if (floatDB.ContainsKey(key))
			value = floatDB[key];
		else
			value = float.NaN;
	}

	/// <summary>
	/// An unregistered key yields an empty string, the same as a stored empty value.
	/// </summary>
	public static void Get(string opt, out string value)
	{
		string key = opt.ToString();
		if (strDB.ContainsKey(key))
			value = strDB[key];
		else
			value = string.Empty;
	}

	/// <summary>
	/// Unregistered keys are ignored without error; the new value reaches storage only on the next
	/// BatchSave.
	/// </summary>
	public static void Set(string opt, int value)
	{
		string key = opt.ToString();
		if (intDB.ContainsKey(key))
			intDB[key] = value;
	}

	public static void Set(string opt, float value)
	{
		string key = opt.ToString();
		if (floatDB.ContainsKey(key))
			floatDB[key] = value;
	}

	public static void Set(string opt, string value)
	{
		string key = opt.ToString();
		if (strDB.ContainsKey(key))
			strDB[key] = value;
	}
}
