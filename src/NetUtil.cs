using System;
using System.Text;

/// <summary>
/// Conversions and text checks shared by the packet wrappers and the input screens. Packet
/// records keep times as int seconds since 1970-01-01 (the clock the DateTime carries, no zone
/// conversion); DateTime.MinValue, the "not set" value, is kept as 0 and read back as MinValue.
/// </summary>
public static class NetUtil
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0);

    public static int GetIntByDateTime(DateTime time)
    {
        if (time <= Epoch)
            return 0;
        double seconds = (time - Epoch).TotalSeconds;
        return seconds >= int.MaxValue ? int.MaxValue : (int)seconds;
    }

    public static DateTime GetDateTimeByInt(int time)
    {
        if (time <= 0)
            return DateTime.MinValue;
        return Epoch.AddSeconds(time);
    }

    /// <summary>
    /// Table and format text as a label shows it: the escaped line breaks and tabs that table
    /// cells hold ("\n", "\t" written as two characters) become real ones; null becomes empty.
    /// </summary>
    public static string CheckingTextString(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        return text.Replace("\\r\\n", "\n").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\r\n", "\n");
    }

    /// <summary>
    /// Words a player may not put in a nickname or greeting: names that pass for the game's
    /// operators.
    /// </summary>
    public static readonly string[] NGWords = { "運営", "管理者", "公式", "スタッフ" };

    /// <summary>
    /// True when the text is usable as a nickname: not blank, no spaces or control characters,
    /// none of the characters the label markup and the server's separators use, and no NG word.
    /// </summary>
    public static bool IsCheckNickName(string text)
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            return false;
        foreach (char c in text)
        {
            if (char.IsControl(c) || char.IsWhiteSpace(c) || char.IsSurrogate(c))
                return false;
            if (IsMarkupChar(c))
                return false;
        }
        return !HasNGWord(text);
    }

    /// <summary>
    /// True when a greeting is not acceptable: it holds an NG word, label markup characters or
    /// control characters other than a line break. An empty greeting is fine.
    /// </summary>
    public static bool IsCheckIntroduce(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        foreach (char c in text)
        {
            if ((char.IsControl(c) && c != '\n') || char.IsSurrogate(c) || IsMarkupChar(c))
                return true;
        }
        return HasNGWord(text);
    }

    static bool IsMarkupChar(char c)
    {
        switch (c)
        {
            case '[': case ']': case '<': case '>': case '\\': case '"': case '\'': case '&': case '%': case '|':
                return true;
        }
        return false;
    }

    static bool HasNGWord(string text)
    {
        // Compared in compatibility form, so half-width kana (ｽﾀｯﾌ) match their full-width words.
        string plain = text.Normalize(NormalizationForm.FormKC);
        foreach (string word in NGWords)
        {
            if (plain.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;
        }
        return false;
    }
}
