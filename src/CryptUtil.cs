/*
 * Two groups of static helpers handle encryption. CryptUtil stores strings, ints and floats in
 * Unity PlayerPrefs. Each value becomes text, is encrypted with TripleDES in ECB mode under a key
 * hashed from the class constant, and is saved as Base64 under a name hashed from the caller's
 * key. The Get methods reverse these steps and return the caller's default whenever any step
 * throws. CryptoService offers chunked RSA, DES with a caller-supplied key and IV, a Base64 MD5
 * digest, and TripleDES with built-in key material; each encrypt method must be paired with its
 * own decrypt method.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// No state is kept between calls; every method rebuilds its hash and cipher objects from scratch.
/// Every Set method stores a string under the same derived name, so a value written as an int can
/// be read back by GetString as its digits. GetInt and GetFloat parse the decrypted text and fall
/// back to the default when parsing fails.
/// </summary>
public class CryptUtil
{
    //暗号化パスワード
    const string PlayerPrefsCryptKey_ = "PLAYER_PREFS_CRYPT_KEY" ;

    #region PlayerPrefs ( ストアへ保存/ストアから復元 )
    /// <summary>
    /// 文字列PlayerPrefs保存
    /// </summary>
    /// <param name="_key">保存キー</param>
    /// <param name="_value">保存値</param>
    public static void SetString(string _key, string _value)
    {
        //ászsz暗号化キー
        MD5 md5           = new MD5CryptoServiceProvider();                                          // MD5
        // The TripleDES key is the 16-byte MD5 digest of the constant, a length TripleDES accepts.
        // It is identical on every call, which lets the Get methods decrypt what the Set methods
        // wrote.
        byte[] KeyByte  = md5.ComputeHash(Encoding.UTF8.GetBytes( PlayerPrefsCryptKey_ ));          // パスワードをバイト列から作る
        MD5 enc           = MD5.Create();                                                            // MD5
        byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
        // The 16 hash bytes are decoded as UTF-8 text to form the PlayerPrefs name. The decoding
        // is deterministic, so the same _key always yields the same name, and GetKey reproduces
        // it.
        string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー

        //szszz暗号化
        byte[] EncryptByte  = Encoding.UTF8.GetBytes(_value);                                        // 保存値をバイト列に変換

        TripleDESCryptoServiceProvider TripleDES = new TripleDESCryptoServiceProvider();             // 暗号化
        TripleDES.Key       = KeyByte;                                                               // パスワードセット
        // In ECB mode each 8-byte block is encrypted on its own, so no IV is set. The Get methods
        // use the same mode to decrypt.
        TripleDES.Mode      = CipherMode.ECB;                                                        // 暗号化モードをECBに設定
        ICryptoTransform encryptor  = TripleDES.CreateEncryptor();                                   // 暗号化
        // The default PKCS7 padding fills the last block. For example, "hello" (5 bytes) becomes
        // one 8-byte block, which encodes to 12 Base64 characters; an input of exactly 8 bytes
        // gains a whole extra block and becomes 16 bytes.
        byte[] EncryptedByte = encryptor.TransformFinalBlock(EncryptByte,0,EncryptByte.Length);      // 暗号化
        // Base64 turns the binary ciphertext into text that PlayerPrefs.SetString can hold.
        string encryptedStr = Convert.ToBase64String(EncryptedByte);                                 // Stringに変換

        //szszzPlayerPrefsに暗号化文字列を保存
        PlayerPrefs.SetString(KeyName, encryptedStr) ;
    }

    /// <summary>
    /// 数値PlayerPrefs保存
    /// </summary>
    /// <param name="_key">保存キー</param>
    /// <param name="_value">保存値</param>
    public static void SetInt(string _key, int _value)
    {
        //szszz暗号化キー
        MD5 md5           = new MD5CryptoServiceProvider();                                          // MD5
        byte[] KeyByte  = md5.ComputeHash(Encoding.UTF8.GetBytes( PlayerPrefsCryptKey_ ));          // パスワードをバイト列から作る
        MD5 enc           = MD5.Create();                                                            // MD5
        byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
        // This name derivation matches SetString and GetInt, so the value can be found again.
        string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー

        //szszz暗号化
        byte[] EncryptByte  = Encoding.UTF8.GetBytes(_value.ToString());                             // 保存値をバイト列に変換

        TripleDESCryptoServiceProvider TripleDES = new TripleDESCryptoServiceProvider();             // 暗号化
        TripleDES.Key      = KeyByte;                                                          // パスワードセット
        TripleDES.Mode     = CipherMode.ECB;                                                    // 暗号化モードをECBに設定
        ICryptoTransform encryptor = TripleDES.CreateEncryptor();                                  // 暗号化
        // The int is encrypted as its decimal text. For example, 42 becomes "42", two bytes padded
        // to one 8-byte block.
        byte[] EncryptedByte = encryptor.TransformFinalBlock(EncryptByte,0,EncryptByte.Length);  // 暗号化
        string encryptedStr = Convert.ToBase64String(EncryptedByte);                               // Stringに変換

        //szszzPlayerPrefsに暗号化文字列を保存
        PlayerPrefs.SetString(KeyName, encryptedStr) ;
    }

    /// <summary>
    /// 浮動小数点PlayerPrefs保存
    /// </summary>
    /// <param name="_key">保存キー</param>
    /// <param name="_value">保存値</param>
    public static void SetFloat(string _key, float _value)
    {
        //szszz暗号化キー
        MD5 md5           = new MD5CryptoServiceProvider();                                          // MD5
        byte[] KeyByte  = md5.ComputeHash(Encoding.UTF8.GetBytes( PlayerPrefsCryptKey_ ));          // パスワードをバイト列から作る
        MD5 enc           = MD5.Create();                                                            // MD5
        byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
        string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー

        //szszz暗号化
        byte[] EncryptByte  = Encoding.UTF8.GetBytes(_value.ToString());                             // 保存値をバイト列に変換

        // The plaintext is _value.ToString() under the current culture, so 1.5 may be written as
        // "1.5" or "1,5". GetFloat parses with float.Parse, which also uses the current culture.
        TripleDESCryptoServiceProvider TripleDES = new TripleDESCryptoServiceProvider();             // 暗号化
        TripleDES.Key      = KeyByte;                                                          // パスワードセット
        TripleDES.Mode     = CipherMode.ECB;                                                    // 暗号化モードをECBに設定
        ICryptoTransform encryptor = TripleDES.CreateEncryptor();                                  // 暗号化
        byte[] EncryptedByte = encryptor.TransformFinalBlock(EncryptByte,0,EncryptByte.Length);  // 暗号化
        string encryptedStr = Convert.ToBase64String(EncryptedByte);                               // Stringに変換

        //szszzPlayerPrefsに暗号化文字列を保存
        PlayerPrefs.SetString(KeyName, encryptedStr) ;
    }

    /// <summary>
    /// 文字列PlayerPrefs取得
    /// </summary>
    /// <param name="_key">取得キー</param>
    /// <param name="_defaultValue">取得エラー時のデフォルト値</param>
    /// <returns>取得値</returns>
    public static string GetString(string _key, string _defaultValue)
    {
        // Any exception inside this block is swallowed and _defaultValue is returned. Examples are
        // a stored string that is not valid Base64, a ciphertext whose length is not a multiple of
        // 8, or padding that fails to check after decryption.
        try
        {
            //szszz暗号化キー
            MD5 md5           = new MD5CryptoServiceProvider();                                          // MD5
            byte[] KeyByte  = md5.ComputeHash(Encoding.UTF8.GetBytes( PlayerPrefsCryptKey_ ));          // パスワードをバイト列から作る
            MD5 enc           = MD5.Create();                                                            // MD5
            byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
            // The name is derived exactly as in SetString, so the lookup reaches the entry written
            // for the same _key.
            string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー

            //szszzPlayerPrefsから値を取得
            string encryptedStr = PlayerPrefs.GetString(KeyName) ;                                       // 暗号化された文字

            //szszz暗号化された文字列をbyte型配列に変換
            byte[] bEncryptedByte = Convert.FromBase64String(encryptedStr);

            //szszz復号化
            TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();             // 復号化
            tripleDES.Key = KeyByte;                                                                     // キーセット
            tripleDES.Mode = CipherMode.ECB;                                                             // 暗号化モードをECBに設定
            ICryptoTransform transform = tripleDES.CreateDecryptor();                                    // 復号化
            // Decryption removes the PKCS7 padding. Data not produced under this key and mode
            // normally fails the padding check and throws, which leads to the default.
            byte[] DecryptedByte = transform.TransformFinalBlock(bEncryptedByte, 0, bEncryptedByte.Length); // 復号化

            //szszz文字列に変換
            string decryptedSTr = _defaultValue;
            // This is the stored text. For entries written by SetInt or SetFloat, it is the
            // number's text form.
            decryptedSTr = Encoding.UTF8.GetString(DecryptedByte);

            //szszz値を返却
            return decryptedSTr;
        }
        catch
        {
            //szClientでエラーが発生した場合に備えて覚書
            return _defaultValue;
        }
    }

    /// <summary>
    /// 数値PlayerPrefs取得
    /// </summary>
    /// <param name="_key">取得キー</param>
    /// <param name="_defaultValue">取得エラー時のデフォルト値</param>
    /// <returns>取得値</returns>
    public static int GetInt(string _key, int _defaultValue = 0)
    {
        // When the caller omits _defaultValue, a missing or unreadable entry yields 0.
        try
        {
            //szszz暗号化キー
            MD5 md5           = new MD5CryptoServiceProvider();                                          // MD5
            byte[] KeyByte  = md5.ComputeHash(Encoding.UTF8.GetBytes( PlayerPrefsCryptKey_ ));          // パスワードをバイト列から作る
            MD5 enc           = MD5.Create();                                                            // MD5
            byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
            string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー

            //szszzPlayerPrefsから値を取得
            string encryptedStr = PlayerPrefs.GetString(KeyName) ;                                       // 暗号化された文字

            //szszz暗号化された文字列をbyte型配列に変換
            byte[] bEncryptedByte = Convert.FromBase64String(encryptedStr);

            //szszz復号化
            TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();             // 復号化
            tripleDES.Key = KeyByte;                                                                     // キーセット
            tripleDES.Mode = CipherMode.ECB;                                                             // 暗号化モードをECBに設定
            ICryptoTransform transform = tripleDES.CreateDecryptor();                                    // 復号化
            byte[] DecryptedByte = transform.TransformFinalBlock(bEncryptedByte, 0, bEncryptedByte.Length); // 復号化

            //szszz文字列に変換
            string decryptedSTr = Encoding.UTF8.GetString(DecryptedByte);

            //szszz数値に変換
            int decryptedInt = _defaultValue;
            // int.Parse throws on non-numeric text and on values outside the int range, and either
            // case returns the default. For example, "42" returns 42 and "abc" returns
            // _defaultValue.
            decryptedInt = int.Parse(decryptedSTr);

            //szszz値を返却
            return decryptedInt;
        }
        catch
        {
            return _defaultValue;
        }
    }

    /// <summary>
    /// 浮動小数点PlayerPrefs取得
    /// </summary>
    /// <param name="_key">取得キー</param>
    /// <param name="_defaultValue">取得エラー時のデフォルト値</param>
    /// <returns>取得値</returns>
    public static float GetFloat(string _key, float _defaultValue)
    {
        try
        {
            //szszz暗号化キー
            MD5 md5           = new MD5CryptoServiceProvider();                                          // MD5
            byte[] KeyByte  = md5.ComputeHash(Encoding.UTF8.GetBytes( PlayerPrefsCryptKey_ ));          // パスワードをバイト列から作る
            MD5 enc           = MD5.Create();                                                            // MD5
            byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
            string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー

            //szszzPlayerPrefsから値を取得
            string encryptedStr = PlayerPrefs.GetString(KeyName) ;                                       // 暗号化された文字

            //szszz暗号化された文字列をbyte型配列に変換
            byte[] bEncryptedByte = Convert.FromBase64String(encryptedStr);

            //szszz復号化
            TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();             // 復号化
            tripleDES.Key = KeyByte;                                                                     // キーセット
            tripleDES.Mode = CipherMode.ECB;                                                             // 暗号化モードをECBに設定
            ICryptoTransform transform = tripleDES.CreateDecryptor();                                    // 復号化
            byte[] DecryptedByte = transform.TransformFinalBlock(bEncryptedByte, 0, bEncryptedByte.Length); // 復号化

            //szszz文字列に変換
            string decryptedSTr = Encoding.UTF8.GetString(DecryptedByte);

            //szszz数値に変換
            float decryptedFloat = _defaultValue;
            // float.Parse reads the text written by SetFloat under the current culture; text it
            // cannot parse throws, and the default is returned.
            decryptedFloat = float.Parse(decryptedSTr);

            //szszz値を返却
            return decryptedFloat;
        }
        catch
        {
            //szClientでエラーが発生した場合に備えて覚書
            return _defaultValue;
        }
    }

    /// <summary>
    /// Returns the PlayerPrefs name that every Set and Get method derives for _key: the MD5 of its
    /// UTF-8 bytes, decoded as UTF-8. The crypt constant plays no part in the name.
    /// </summary>
    public static string GetKey(string _key)
    {
            //szszz暗号化キー
            MD5 enc           = MD5.Create();                                                            // MD5
            byte[] enc2       = enc.ComputeHash(Encoding.UTF8.GetBytes(_key));                           // キーは暗号化する
            string KeyName    = Encoding.UTF8.GetString(enc2);                                           // キー
            return KeyName;
    }
    #endregion
}

//-------------------------------
// 暗号化・復号化クラス
//-------------------------------
public class CryptoService
{
    //-----------------
    // 共有鍵
    //-----------------
    private static readonly byte[] _iv  = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
    /// <summary>
    /// _key is 24 bytes and _iv is 8 bytes, the lengths TripleDES expects for a three-part key and
    /// a one-block IV. Only Encrypt and Decrypt use them.
    /// </summary>
    private static readonly byte[] _key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };

    //------------------
    // RSA暗号化處理
    //------------------
    private static int rsa_EncChunkSize = 50;
    /// <summary>
    /// Splits byteText into chunks of rsa_EncChunkSize bytes and encrypts each chunk separately
    /// with the public key. It joins the equal-length ciphertext blocks and returns them as one
    /// Base64 string. For example, with a 1024-bit key, 120 bytes are split into chunks of 50, 50
    /// and 20, giving 3 blocks of 128 bytes, or 384 bytes before Base64.
    /// </summary>
    public static String EncryptRSA(byte[] byteText, String szPubKey)
    {
        // The starting value of 128 is replaced by each block's real length. With empty input the
        // loop never runs, and the result is the Base64 of an empty array, an empty string.
        int iBlockSize = 128;
        RSACryptoServiceProvider cryptor = new RSACryptoServiceProvider();
        // szPubKey is RSA key XML; encryption needs only its public modulus and exponent.
        cryptor.FromXmlString(szPubKey);
        int     iOffset = 0; 
        ArrayList al = new System.Collections.ArrayList();
        int iTotalLength = 0;

        int iChunkSize = rsa_EncChunkSize;
        int ilength = 0;

        while( (ilength = byteText.Length - iOffset) > 0 ){
            // Only the final chunk can be shorter; every earlier chunk is exactly rsa_EncChunkSize
            // bytes, and DecryptRSA relies on this.
            if(ilength<rsa_EncChunkSize) iChunkSize = ilength;

            #region [Binary]
            byte[] rgb = new byte[iChunkSize];
            Buffer.BlockCopy( byteText, iOffset, rgb, 0 , iChunkSize );
            // Passing false selects PKCS#1 v1.5 padding. The output is always the modulus length,
            // and each chunk must stay within the modulus bytes minus 11 (117 for a 1024-bit key).
            byte[] rgb2 = cryptor.Encrypt( rgb,false );
            iBlockSize =  rgb2.Length;

            iTotalLength += rgb2.Length;
            al.Add (rgb2); 
            #endregion
            iOffset+=rsa_EncChunkSize;
        }

        byte[] fromEncrypt = new byte[iTotalLength];
        for( int i=0;i<al.Count;i++ ){
            byte[] tmpByte = (byte[])al[i];
            // Every block has length iBlockSize, so placing block i at i*iBlockSize packs them
            // with no gaps.
            Buffer.BlockCopy( tmpByte, 0, fromEncrypt, i*iBlockSize , tmpByte.Length );
        }
        return Convert.ToBase64String( fromEncrypt );
    }

    /// <summary>
    /// Reverses EncryptRSA. decChunkSize must equal the ciphertext block size, which is the modulus
    /// length in bytes, so that each slice is exactly one encrypted block. For example, 384 bytes
    /// with decChunkSize 128 give 3 blocks that decrypt to 50, 50 and 20 bytes, a 120-byte result.
    /// </summary>
    public static byte[] DecryptRSA(String strEncText, String szPrvKey, int decChunkSize)
    {
        // Empty text or an empty key returns null instead of attempting to decrypt.
        if ( strEncText == string.Empty || szPrvKey == string.Empty ) return null;
        
        RSACryptoServiceProvider cryptor = new RSACryptoServiceProvider();
        cryptor.FromXmlString(szPrvKey);

        byte [] rng = Convert.FromBase64String(strEncText);

        ArrayList al = new System.Collections.ArrayList();

        int ilength = 0;
        int iOffset = 0;
        int iChunkSize = decChunkSize;
        int iTotalLength = 0;

        while( ( ilength = rng.Length - iOffset ) > 0 ){
            if(ilength<decChunkSize) iChunkSize = ilength;

            // btmp配列にrsg配列内のデータをiOffset〜iChunkSize分コピー
            byte[] btmp = new byte[iChunkSize];
            Buffer.BlockCopy(rng, iOffset, btmp, 0, iChunkSize );


            // false selects PKCS#1 v1.5, matching EncryptRSA. The private key must be present in
            // szPrvKey.
            byte[] btmp2 = cryptor.Decrypt( btmp, false );
            iTotalLength += btmp2.Length;

            al.Add (btmp2);          
            iOffset += decChunkSize;
        }

        byte[] fromDecrypt = new byte[iTotalLength];
        for( int i=0;i<al.Count;i++ ){
            byte[] tmpByte = (byte[])al[i];
            // Chunk i is written at i*rsa_EncChunkSize, which assumes every plaintext chunk except
            // the last was 50 bytes, as EncryptRSA produces. In the example, the chunks land at
            // offsets 0, 50 and 100.
            Buffer.BlockCopy( tmpByte, 0, fromDecrypt, i*rsa_EncChunkSize , tmpByte.Length );
        }

        return fromDecrypt;
    }

    //-----------------
    // DES暗号化處理
    //-----------------
    public static String EncryptString(String strText, byte[] byteKey,byte[] byteIV)
    {
        // DES takes an 8-byte key and an 8-byte IV. Other lengths throw when CreateEncryptor runs.
        DESCryptoServiceProvider cryptor = new DESCryptoServiceProvider();
        System.IO.MemoryStream     msIn  = new System.IO.MemoryStream();

        CryptoStream cs = new CryptoStream( msIn, cryptor.CreateEncryptor(byteKey, byteIV), CryptoStreamMode.Write );
        // Encoding.Default depends on the platform. DecryptString decodes with the same encoding,
        // so both must run where it agrees.
        byte[] textByte = System.Text.Encoding.Default.GetBytes(strText);
        cs.Write(textByte, 0, textByte.Length); 
        // Closing the CryptoStream writes the final padded block and also closes msIn.
        cs.Close();

        // MemoryStream.ToArray still returns the contents after the stream has been closed.
        byte[] buf = msIn.ToArray();
        msIn.Close();

        return System.Convert.ToBase64String(buf);
    }

    //-----------------
    // DES復号化處理
    //-----------------
    public static String DecryptString(String strText, byte[] byteKey, byte[] byteIV)
    {
        byte[] buf					  = System.Convert.FromBase64String(strText);
        DESCryptoServiceProvider cryptor  = new DESCryptoServiceProvider();
        System.IO.MemoryStream msIn		  = new System.IO.MemoryStream();

        // In write mode the decryptor receives the ciphertext and writes plaintext into msIn.
        // Close on the next lines strips the padding and throws if the padding is invalid.
        CryptoStream cs = new CryptoStream( msIn, cryptor.CreateDecryptor(byteKey, byteIV), CryptoStreamMode.Write );
        cs.Write(buf, 0, buf.Length);
        cs.Close();

        byte[] midData = msIn.ToArray();
        msIn.Close();

        return System.Text.Encoding.Default.GetString(midData, 0, midData.Length);
    }

    //-----------------
    // MD5暗号化取得
    //-----------------
    public static String GetMD5HashText(String strText)
    {
        // The digest covers the bytes produced by Encoding.Default, so the same text can hash
        // differently where that encoding differs.
        byte[] byteText = System.Text.Encoding.Default.GetBytes(strText);
        MD5 cryptor = new MD5CryptoServiceProvider();
        byte[] cryptorByte = cryptor.ComputeHash(byteText);

        // A 16-byte MD5 digest becomes 24 Base64 characters, ending in "==".
        return System.Convert.ToBase64String(cryptorByte);
    }

    //-----------------
    // 2Way暗号化
    //-----------------
    public static string Encrypt(string orgText)
    {
        // Encrypts UTF-8 text with TripleDES under the built-in _key and _iv, then Base64-encodes
        // the result. Before returning, it swaps "+" for "|" (and "&" for "~"), so the output has
        // to go through Decrypt rather than plain Base64 decoding.
        string retStr = string.Empty;

        byte[] orgByte = null;
        byte[] dstByte = null;
        System.IO.MemoryStream msOut = null;

        TripleDESCryptoServiceProvider tripleDES = null;
        ICryptoTransform transform = null;
        CryptoStream cs = null;

        // 暗号化
        orgByte = Encoding.UTF8.GetBytes(orgText);
        msOut = new System.IO.MemoryStream();

        tripleDES = new TripleDESCryptoServiceProvider();
        // The provider's default mode is CBC with PKCS7 padding, and _iv seeds the first block.
        transform = tripleDES.CreateEncryptor(_key, _iv);
        cs = new CryptoStream(msOut, transform, CryptoStreamMode.Write);
        cs.Write(orgByte, 0, orgByte.Length);
        // FlushFinalBlock writes the padded last block into msOut; ToArray would miss that block
        // if it ran first.
        cs.FlushFinalBlock();
        dstByte = msOut.ToArray();
        retStr = System.Convert.ToBase64String(dstByte, 0, dstByte.Length);

        // The cleanup releases the stream, the transform and the provider in turn, then drops the
        // references.
        if (cs != null)
        {
            cs.Clear();
            cs = null;
        }

        if (transform != null)
        {
            transform.Dispose();
            transform = null;
        }

        if (tripleDES != null)
        {
            tripleDES.Clear();
            tripleDES = null;
        }

        if (msOut != null)
        {
            msOut = null;
        }

        //☆Debug 置換
        return retStr.Replace("&", "~").Replace("+", "|");
    }

    //-----------------
    // 2Way複合化
    //-----------------
    public static string Decrypt(string encText)
    {
        //☆Debug 置換
        encText = encText.Replace("~", "&").Replace("|", "+");

        string retStr = string.Empty;

        byte[] orgByte = null;
        System.IO.MemoryStream msOut = null;
        System.IO.StreamReader srOut = null;

        TripleDESCryptoServiceProvider tripleDES = null;
        ICryptoTransform transform = null;
        CryptoStream cs = null;

        // 復号化
        orgByte = System.Convert.FromBase64String(encText);
        // The decoded Base64 bytes become the readable source for the CryptoStream. This step runs
        // only after the "~" and "|" substitutions have been reversed.
        msOut = new System.IO.MemoryStream(orgByte, 0, orgByte.Length);

        tripleDES = new TripleDESCryptoServiceProvider();
        transform = tripleDES.CreateDecryptor(_key, _iv);
        cs = new CryptoStream(msOut, transform, CryptoStreamMode.Read);
        // StreamReader decodes as UTF-8 by default, matching Encrypt's Encoding.UTF8.GetBytes.
        // ReadToEnd pulls every block through the decryptor, and the final padding is removed.
        srOut = new System.IO.StreamReader(cs);
        retStr = srOut.ReadToEnd();

        if (srOut != null)
        {
            // Closing the reader also closes the CryptoStream and the MemoryStream under it; the
            // steps that follow release the remaining objects.
            srOut.Close();
            srOut = null;
        }

        if (cs != null)
        {
            cs.Clear();
            cs = null;
        }

        if (transform != null)
        {
            transform.Dispose();
            transform = null;
        }

        if (tripleDES != null)
        {
            tripleDES.Clear();
            tripleDES = null;
        }

        if (msOut != null)
        {
            msOut.Close();
            msOut = null;
        }
        return retStr;
    }
}
