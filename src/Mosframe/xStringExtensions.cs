namespace Mosframe
{
    /// <summary>
    /// String helpers the game calls as extension methods: <c>text.FontColor("#ffffffff")</c>,
    /// <c>text.ToInt32()</c>.
    /// </summary>
    public static class xStringExtensions
    {
        public static string FontColor(this string text, string color) { return xUnityTag.FontColor(text, color); }
        public static int ToInt32(this string text, int defaultValue = 0) { return xConvert.ToInt32(text, defaultValue); }
        public static long ToInt64(this string text, long defaultValue = 0L) { return xConvert.ToInt64(text, defaultValue); }
    }
}
