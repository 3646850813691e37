/*
 * Persists a list of text records in a single local file and reads it back. ConfigLoad reads the
 * whole file and may decrypt it with TripleDES; RecordBuild then splits the text into a header, a
 * '|'-separated body and an end marker. ConfigSave writes the same layout, so the two must change
 * together. IsFileLoadSave is set only after an existing file is read or a save completes, and it
 * gates AddData and GetDataAt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using SSL;
using static Table.Enumerations;

/// <summary>
/// SSL_ConfigFile
/// - 로컬 텍스트 파일 처리 코드
/// </summary>
/// 
public class sslConfigFileData
{
    /// <summary>
    /// Raw record text exactly as it appeared between '|' separators in the file body.
    /// </summary>
    public string Data;

    public sslConfigFileData() {}

    /// <summary>
    /// Stores the text, then calls the virtual ConvertToData, so a subclass override runs before
    /// that subclass's own constructor body.
    /// </summary>
    public sslConfigFileData(string data)
    {
        Data = data;

        ConvertToData(data);
    }

    /// <summary>
    /// Packs a date into a 14-digit number whose decimal digits read year, month, day, hour, minute
    /// and second.
    /// </summary>
    public ulong ConvertDateToInt(DateTime date)
    {
        string numstr = date.ToString("yyyyMMddHHmmss");

        return ulong.Parse(numstr);
    }

    /// <summary>
    /// Isolates each field by taking the remainder below it and scaling by a power of ten.
    /// Components that do not form a valid date are caught and logged, and DateTime.MinValue is
    /// returned.
    /// </summary>
    public DateTime ConvertIntToDate(ulong date)
    {
        int yy = (int)((float)date * 1E-10F);
        int mm = (int)(((float)(date % 10000000000)) * 1E-08F);
        int dd = (int)(((float)(date % 100000000)) * 1E-06F);
        int hh = (int)(((float)(date % 1000000)) * 1E-04F);
        int mi = (int)(((float)(date % 10000)) * 1E-02F);
        int ss = (int)(date % 100);

        DateTime dtm = DateTime.MinValue;
        try {
            dtm = new DateTime(yy, mm, dd, hh, mi, ss);

        } catch (Exception ex) {
            Debug.LogWarning("Exception : " + ex);
        }

        return dtm;
    }

    /// <summary>
    /// Both hooks do nothing here, and RecordBuild always creates this base type, so loaded records
    /// keep only their raw Data string.
    /// </summary>
    public virtual string ConvertToString() { return string.Empty; }
    public virtual void ConvertToData(string data) {}
}

public class sslConfigFile : sslConfigUnit
{
    /// <summary>
    /// While false, AddData drops its argument and GetDataAt returns null.
    /// </summary>
    protected bool IsFileLoadSave = false;

    /// 
	/// config file full path
	/// 
	public string configFileFullPath = SSLConvert.platformPathForDLC("configbase.ssl");
    public List<sslConfigFileData> Records;

    #region virtual config methods

    /// 
	/// check readyer data
	/// 
	/// <returns>true:is ready, falue:is not ready</returns>
	public virtual bool DataReady() { return true; }	
	/// 
	/// refresh config data
	/// 
	public virtual void RefreshConfig() { /* no operation work */ }	
	/// 
	/// load config data
	/// 
	/// <returns>success data load</returns>
	public virtual bool ConfigLoad()
    {
        // Records is replaced on every load, so earlier entries are discarded even if the file
        // turns out to be empty or malformed.
        Records = new List<sslConfigFileData>();

        // check file loadable
        if (File.Exists(configFileFullPath))
        {
            // file loading
            FileStream fileStream = new FileStream(configFileFullPath, FileMode.Open);
            StreamReader sReader = new StreamReader(fileStream);

            string rec = sReader.ReadToEnd();

            sReader.Close();
            fileStream.Close();

            IsFileLoadSave = true;

            if (!string.IsNullOrEmpty(rec))
            {
                // decryption data if enable
                if (sslProcess.I.enableCrypto)
                {
                    // Decrypt returns an empty string on bad input, which fails the three-part
                    // check below and triggers RefreshConfig.
                    rec = Decrypt(rec);
                }

                string[] recs = rec.Split('$');
                // A valid file has exactly three '$'-separated parts; any other count regenerates
                // defaults and still reports success.
                if (recs.Length != 3)
                {
                    // data error : default config file regeneration
                    RefreshConfig();

                    return true;
                }

                // build recodes
                RecordBuild(rec);
            }
        }
        // check file nomade
        else
        {
            // build SSL config path
            string path = SSLConvert.platformPathForDLC("");

            // check folder
            if(!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // create config file
            FileStream fs = new FileStream(configFileFullPath, FileMode.CreateNew);
            // This path does not set IsFileLoadSave, so AddData and GetDataAt stay inert until a
            // save happens.
            fs.Close();

            // default config file generation
            RefreshConfig();
        }

        // success load
        return true;
    }

    public virtual bool ConfigSave()
    {
        // check records
        if (Records == null)
            return false;

        FileStream fileStream;

        if(!File.Exists(configFileFullPath))
        {
            fileStream = new FileStream(configFileFullPath, FileMode.CreateNew);
            fileStream.Close();
        }

        string rec = string.Empty;

        // The header version 0 must match the version RecordBuild accepts, or saved files are
        // skipped on load.
        rec = string.Format("configVer,{0}$", 0);

        foreach(sslConfigFileData data in Records)
        {
            // Record text containing '|' or '$' would split differently on load.
            rec += data.ConvertToString();
            rec += '|';
        }

        // With records "a" and "b" the text becomes "configVer,0$a|b|$configEnd", whose trailing
        // '|' leaves the empty piece that RecordBuild skips.
        rec = string.Format("{0}$configEnd", rec);

        // file saving
        fileStream = new FileStream(configFileFullPath, FileMode.Create);
        // FileMode.Create truncates an existing file, so the new text fully replaces the old
        // contents.
        StreamWriter sWriter = new StreamWriter(fileStream);

        if (rec != string.Empty)
        {
            // encryption data if enable
            if (sslProcess.I.enableCrypto)
            {
                rec = Encrypt(rec);
            }
            sWriter.Write(rec);
        }

        sWriter.Close();
        fileStream.Close();

        IsFileLoadSave = true;

        return true;
    }

    /// 
	/// delete config file
	/// 
	public virtual void DeleteConfingFile()
    {
        // Records are cleared only when the file exists, and IsFileLoadSave keeps its value.
        if (File.Exists(configFileFullPath))
        {
            if (Records != null)
                Records.Clear();

            File.Delete(configFileFullPath);
        }
    }

    #endregion

    /// 
	/// 레코드 데이터 빌드
	/// 
    public virtual void RecordBuild(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;

        Mosframe.xDebug.Log(string.Format("sslConfigFile : Read Data > {0}", data));

        string[] config = data.Split('$');

        string body = string.Empty;
        bool isSkip = false;

        // data config error - check header, tail
        if (config.Length == 3 && config[2] == "configEnd")
        {
            // data header compare
            string[] header = config[0].Split(',');
            // int.Parse throws on a non-numeric version, and any version other than 0 adds no
            // records.
            if (header.Length == 2 && header[0] == "configVer")
            {
                // data header version compare
                if (int.Parse(header[1]) == 0)
                {
                    body = config[1];
                    isSkip = false;
                }
                else
                {
                    isSkip = true;
                }
            }
        }
        else
        {
            isSkip = true;
        }

        if (isSkip)
            return;

        // config records spliting version
        string[] recs = body.Split('|');

        // skip: except last empty record
        for (int i = 0; i < recs.Length - 1; i++)
        {
            // An empty body splits into one empty element, so the loop adds nothing.
            Records.Add(new sslConfigFileData(recs[i]));
        }
    }

    public void AddData(sslConfigFileData data)
    {
        if (!IsFileLoadSave)
            return;

        Records.Add(data);
    }

    public sslConfigFileData GetDataAt(int index)
    {
        if (!IsFileLoadSave)
            return null;

        if (index >= 0 && index < Records.Count)
            return Records[index];

        return null;
    }

    public string Encrypt(string _value)
    {
        // The MD5 hash gives a 16-byte key, which TripleDES accepts; Encrypt and Decrypt must
        // derive it the same way.
        MD5 mD = new MD5CryptoServiceProvider();
        byte[] Key_bt = mD.ComputeHash(UTF8Encoding.UTF8.GetBytes("localkey"));

        byte[] plaintext = UTF8Encoding.UTF8.GetBytes(_value);
        TripleDES des = new TripleDESCryptoServiceProvider();
        des.Key = Key_bt;
        des.Mode = CipherMode.CBC;
        des.IV = new byte[8];

        ICryptoTransform encrypt = des.CreateEncryptor();
        byte[] result = encrypt.TransformFinalBlock(plaintext, 0, plaintext.Length);
        return Convert.ToBase64String(result);
    }

    public string Decrypt(string _value)
    {
        MD5 mD = new MD5CryptoServiceProvider();
        byte[] Key_bt = mD.ComputeHash(UTF8Encoding.UTF8.GetBytes("localkey"));
        // Valid Base64 is always a multiple of 4 characters long, so other lengths are rejected
        // before decoding.
        if ((_value.Length % 4) != 0)
        {
            return string.Empty;
        }
        try
        {
            byte[] entext = Convert.FromBase64String(_value);
            if (entext == null)
            {
                return string.Empty;
            }

            TripleDES des = new TripleDESCryptoServiceProvider();
            des.Key = Key_bt;
            des.Mode = CipherMode.CBC;
            des.IV = new byte[8];
            ICryptoTransform decrypt = des.CreateDecryptor();
            byte[] result = decrypt.TransformFinalBlock(entext, 0, entext.Length);
            return UTF8Encoding.UTF8.GetString(result);
        }
        catch (Exception ex)
        {
            // Base64 or padding failures, such as a damaged file, are logged and yield an empty
            // string.
            Debug.LogWarning("Exception : " + ex);
        }

        return string.Empty;
    }
}
