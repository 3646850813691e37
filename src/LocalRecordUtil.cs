/*
 * Keeps a string key/value store in memory and persists it to a local file as encrypted text.
 * `RecordStart` loads and decrypts the file into the dictionary, `Save`/`Load` and their typed
 * wrappers work on that dictionary only while it is open, and `RecordEnd` serialises it as
 * pipe-separated pairs, encrypts and overwrites the file. Encryption uses TripleDES in ECB mode,
 * keyed by the MD5 hash of a fixed passphrase, with the result Base64-encoded. One shared instance
 * is reached through `GetInstance`.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

public class LocalRecordUtil
{
    private const string LocalFilePath_ = "localrecord.rd";

    /// <summary>
    /// Gates every read and write; while false, saves are ignored and loads return null.
    /// </summary>
    private bool IsFileOpen_;
    private Dictionary<string, string> RecordData_;

    private static LocalRecordUtil Instance_;

    /// <summary>
    /// Must run before any save or load. Calling it again discards unsaved changes and reloads from
    /// the file.
    /// </summary>
    public void RecordStart()
    {
        IsFileOpen_ = true;
        RecordData_ = new Dictionary<string, string>();

        // `OpenOrCreate` creates an empty file on first use, and an empty file leaves the store
        // empty.
        FileStream fs = new FileStream(LocalFilePath_, FileMode.OpenOrCreate);
        StreamReader sr = new StreamReader(fs);

        string value = sr.ReadToEnd();
        sr.Close();
        fs.Close();

        if (!string.IsNullOrEmpty(value))
        {
            value = Decrypt(value);

            string[] tokens = value.Split(new char[] { '|' });

            // Tokens pair up as key, value. The trailing '|' written by `RecordEnd` adds an empty
            // last token that integer division drops: "a|1|b|2|" splits into 5 tokens, and 5/2
            // gives 2 pairs. Keys and values must not contain '|', or the pairs shift.
            for (int i = 0; i < tokens.Length / 2; ++i)
            {
                RecordData_.Add(tokens[i * 2], tokens[i * 2 + 1]);
            }
        }
    }

    /// <summary>
    /// Inserts or overwrites the value, in memory only, until `RecordEnd`.
    /// </summary>
    private void Save(string _key, string _value)
    {
        if (!IsFileOpen_)
        {
            return;
        }

        string value = null;
        if (RecordData_.TryGetValue(_key, out value))
        {
            RecordData_[_key] = _value;
        }
        else
        {
            RecordData_.Add(_key, _value);
        }
    }

    /// <summary>
    /// Returns null both for a missing key and when the store is closed.
    /// </summary>
    private string Load(string _key)
    {
        if (!IsFileOpen_)
        {
            return null;
        }

        string value = null;
        if (RecordData_.TryGetValue(_key, out value))
        {
            return RecordData_[_key];
        }

        return null;
    }

    public void SaveString(string _key, string _value)
    {
        Save(_key, _value);
    }

    public string LoadString(string _key)
    {
        return Load(_key);
    }

    public void SaveInt(string _key, int _value)
    {
        Save(_key, _value.ToString());
    }

    /// <summary>
    /// Missing keys read as 0; a stored value that is not an integer makes `Int32.Parse` throw.
    /// </summary>
    public int LoadInt(string _key)
    {
        string value = Load(_key);
        if (value == null)
        {
            return 0;
        }
        return Int32.Parse(value);
    }

    /// <summary>
    /// Closes the store and writes every pair. It needs a prior `RecordStart`, since the dictionary
    /// is created there.
    /// </summary>
    public void RecordEnd()
    {
        IsFileOpen_ = false;

        List<string> keyList = new List<string>(RecordData_.Keys);

        string value = string.Empty;
        for (int i = 0; i < keyList.Count; ++i)
        {
            value += keyList[i];
            value += '|';
            value += RecordData_[keyList[i]];
            value += '|';
        }

        // `FileMode.Create` truncates, so the file always holds exactly the current dictionary.
        FileStream fs = new FileStream(LocalFilePath_, FileMode.Create);
        StreamWriter sw = new StreamWriter(fs);

        value = Encrypt(value);

        sw.Write(value);
        sw.Close();
        fs.Close();
    }

    /// <summary>
    /// MD5 yields 16 bytes, which TripleDES accepts as a two-part key. The default padding lets
    /// input of any length be encrypted.
    /// </summary>
    public string Encrypt(string _value)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] key = md5.ComputeHash(Encoding.UTF8.GetBytes("localkey"));

        byte[] value = Encoding.UTF8.GetBytes(_value);

        TripleDESCryptoServiceProvider rc2 = new TripleDESCryptoServiceProvider();

        rc2.Key = key;
        rc2.Mode = CipherMode.ECB;

        ICryptoTransform trans = rc2.CreateEncryptor();
        byte[] cppText = trans.TransformFinalBlock(value, 0, value.Length);

        return Convert.ToBase64String(cppText);
    }

    /// <summary>
    /// Must mirror `Encrypt` exactly (same key derivation, mode and Base64), or loading the file
    /// fails.
    /// </summary>
    public string Decrypt(string _value)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] key = md5.ComputeHash(Encoding.UTF8.GetBytes("localkey"));

        byte[] value = Convert.FromBase64String(_value);

        TripleDESCryptoServiceProvider rc2 = new TripleDESCryptoServiceProvider();

        rc2.Key = key;
        rc2.Mode = CipherMode.ECB;

        ICryptoTransform trans = rc2.CreateDecryptor();
        byte[] cppText = trans.TransformFinalBlock(value, 0, value.Length);

        return Encoding.UTF8.GetString(cppText);
    }

    /// <summary>
    /// Lazily creates the single shared instance, which is not thread-safe.
    /// </summary>
    public static LocalRecordUtil GetInstance()
    {
        if (Instance_ == null)
        {
            Instance_ = new LocalRecordUtil();
        }
        return Instance_;
    }

    /// <summary>
    /// Drops the shared instance without writing; call `RecordEnd` first to keep changes. The next
    /// `GetInstance` returns a fresh, closed store.
    /// </summary>
    public static void Release()
    {
        Instance_ = null;
    }
}
