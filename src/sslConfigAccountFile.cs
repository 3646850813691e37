/*
 * Keeps one account's key, three tutorial strings and three option values in a single file,
 * written as a "configVer,0$" header, seven '|'-separated fields and a "$configEnd" trailer,
 * encrypted first when sslProcess.I.enableCrypto is set. ConfigLoad decrypts and parses that text,
 * and when the header is absent or the version isn't 0 it calls ConfigSave to rewrite the file in
 * the current layout. If the file doesn't exist, ConfigLoad creates it and saves the current
 * in-memory values. ConfigClear resets fields in memory only, while DeleteConfingFile also removes
 * the file.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

public class sslConfigAccountFile : sslConfigFile
{
	/// <summary>
	/// With no load these stay 0, 0 and false, and those are the values a first save writes.
	/// </summary>
	private int m_Opt_Battle_CameraType;
	private int m_Opt_CardSort;
	private bool m_Opt_MainMovie;

	private string m_UserAccountKey = string.Empty;
	private string m_Tutorial_Scenario = string.Empty;
	private string m_Tutorial_Layout = string.Empty;
	private string m_Tutorial_Dialog = string.Empty;

	public sslConfigAccountFile()
		: base()
	{
		// Set once here and used by load, save and delete alike.
		configFileFullPath = SSL.SSLConvert.platformPathForDLC("configSystem.ssl");
	}

	public string AccountKey
	{
		get { return m_UserAccountKey; }
		set { m_UserAccountKey = value; }
	}

	public string TutorialScenario
	{
		get { return m_Tutorial_Scenario; }
		set { m_Tutorial_Scenario = value; }
	}
	public string TutorialLayout
	{
		get { return m_Tutorial_Layout; }
		set { m_Tutorial_Layout = value; }
	}
	public string TutorialDialog
	{
		get { return m_Tutorial_Dialog; }
		set { m_Tutorial_Dialog = value; }
	}

	public int BattleCameraType
	{
		get { return m_Opt_Battle_CameraType; }
		set { m_Opt_Battle_CameraType = value; }
	}

	public int CardSort
	{
		get { return m_Opt_CardSort; }
		set { m_Opt_CardSort = value; }
	}

	public bool MainMovieFlag
	{
		get { return m_Opt_MainMovie; }
		set { m_Opt_MainMovie = value; }
	}

	/// <summary>
	/// Returns true on every path that doesn't throw; a field that int.Parse or bool.Parse can't
	/// read throws out of this method.
	/// </summary>
	public override bool ConfigLoad()
	{
		if (File.Exists(this.configFileFullPath))
		{
			FileStream fileStream = new FileStream(this.configFileFullPath, FileMode.Open);
			StreamReader r = new StreamReader(fileStream);
			string fstr = r.ReadToEnd();
			r.Close();
			fileStream.Close();

			// Set as soon as the file is read, even when its text turns out empty or unparseable.
			IsFileLoadSave = true;

			if (!string.IsNullOrEmpty(fstr))
			{
				// Decryption must come before splitting, because the separators are inside the
				// encrypted text.
				if (sslProcess.I.enableCrypto)
					fstr = this.Decrypt(fstr);

				// For example "configVer,0$abc||||1|2|True$configEnd" splits into "configVer,0",
				// "abc||||1|2|True" and "configEnd".
				string[] strArray = fstr.Split(new char[] { '$' });
				if (strArray.Length == 3 && strArray[2] == "configEnd")
				{
					string[] pSrt0 = strArray[0].Split(',');
					// A bad header loads nothing and skips the rewrite, so every field keeps its
					// previous value.
					if (pSrt0.Length == 2 && pSrt0[0] == "configVer")
					{
						int nVer = int.Parse(pSrt0[1]);

						switch (nVer)
						{
							case 0:
								{
									string[] strDatas = strArray[1].Split(new char[] { '|' });
									// Any other field count leaves all seven fields unchanged.
									if (strDatas.Length == 7)
									{
										m_UserAccountKey = strDatas[0];
										m_Tutorial_Scenario = strDatas[1];
										m_Tutorial_Layout = strDatas[2];
										m_Tutorial_Dialog = strDatas[3];
										m_Opt_Battle_CameraType = int.Parse(strDatas[4]);
										m_Opt_CardSort = int.Parse(strDatas[5]);
										// string.Format writes a bool as "True" or "False", and
										// bool.Parse reads both back.
										m_Opt_MainMovie = bool.Parse(strDatas[6]);
									}
								}
								break;

							default:
								{
									// 버젼이 없으면, 이전 버젼임으로 업데이트 처리해준다.
									string[] strDatas = strArray[1].Split(new char[] { '|' });
									if (strDatas.Length == 7)
									{
										m_UserAccountKey = strDatas[0];
										m_Tutorial_Scenario = strDatas[1];
										m_Tutorial_Layout = strDatas[2];
										m_Tutorial_Dialog = strDatas[3];
										m_Opt_Battle_CameraType = int.Parse(strDatas[4]);
										m_Opt_CardSort = int.Parse(strDatas[5]);
										m_Opt_MainMovie = bool.Parse(strDatas[6]);
									}
									// Rewrites the file with version 0, so the next load takes
									// case 0.
									ConfigSave();
								}
								break;
						}
					}
				}
				else
				{
					// 버젼 파일이 없으면, 이전 버젼임으로 업데이트 처리해준다.
					string[] strDatas = fstr.Split(new char[] { '|' });
					// The text is taken as a bare record, e.g. "abc||||1|2|False" gives seven
					// fields.
					if (strDatas.Length == 7)
					{
						m_UserAccountKey = strDatas[0];
						m_Tutorial_Scenario = strDatas[1];
						m_Tutorial_Layout = strDatas[2];
						m_Tutorial_Dialog = strDatas[3];
						m_Opt_Battle_CameraType = int.Parse(strDatas[4]);
						m_Opt_CardSort = int.Parse(strDatas[5]);
						m_Opt_MainMovie = bool.Parse(strDatas[6]);
					}
					// Runs even when the field count was wrong, so the file is then overwritten
					// with whatever values are in memory.
					ConfigSave();
				}
			}
		}
		else
		{
			string strFilePath = SSL.SSLConvert.platformPathForDLC(string.Empty);
			if (!Directory.Exists(strFilePath))
				Directory.CreateDirectory(strFilePath);

			// Creates an empty file; ConfigSave then fills it.
			FileStream fileStream = new FileStream(configFileFullPath, FileMode.OpenOrCreate);
			fileStream.Close();

			ConfigSave();
		}

		return true;
	}

	public void ConfigClear()
	{
		m_UserAccountKey = string.Empty;
		m_Tutorial_Scenario = string.Empty;
		m_Tutorial_Layout = string.Empty;
		m_Tutorial_Dialog = string.Empty;
		
		m_Opt_Battle_CameraType = 0;
		m_Opt_CardSort = 0;
		m_Opt_MainMovie = false;
	}

	public override bool ConfigSave()
	{
		string strSaveData = string.Empty;
		FileStream fileStream;

		// CreateNew for a missing file, Truncate for an existing one, so no bytes from a longer
		// old record remain after the new text.
		if (!File.Exists(configFileFullPath))
		{
			fileStream = new FileStream(configFileFullPath, FileMode.CreateNew);
		}
		else
		{
			fileStream = new FileStream(configFileFullPath, FileMode.Truncate);
		}

		StreamWriter sw = new StreamWriter(fileStream);

		// With key "abc", empty tutorials, camera 1, sort 2 and movie true this yields
		// "configVer,0$abc||||1|2|True$configEnd".
		strSaveData = string.Format("configVer,{0}${1}|{2}|{3}|{4}|{5}|{6}|{7}$configEnd"
			, 0
			, m_UserAccountKey
			, m_Tutorial_Scenario
			, m_Tutorial_Layout
			, m_Tutorial_Dialog
			, m_Opt_Battle_CameraType
			, m_Opt_CardSort
			, m_Opt_MainMovie);

		if (strSaveData != string.Empty)
		{
			// The whole record, header and trailer included, is encrypted, which matches
			// ConfigLoad decrypting before it checks the header.
			if (sslProcess.I.enableCrypto)
				strSaveData = this.Encrypt(strSaveData);
			sw.Write(strSaveData);
		}

		// The writer is closed before the stream so its buffered text reaches the file.
		sw.Close();
		fileStream.Close();

		IsFileLoadSave = true;

		return true;
	}

	/// <summary>
	/// Clears the same fields as ConfigClear after removing the file; nothing is written back until
	/// the next ConfigSave.
	/// </summary>
	public override void DeleteConfingFile()
	{		
		if (File.Exists(this.configFileFullPath))
		{
			File.Delete(this.configFileFullPath);
		}
		m_UserAccountKey = string.Empty;
		m_Tutorial_Scenario = string.Empty;
		m_Tutorial_Layout = string.Empty;
		m_Tutorial_Dialog = string.Empty;

		m_Opt_Battle_CameraType = 0;
		m_Opt_CardSort = 0;
		m_Opt_MainMovie = false;
	}
}
