namespace Mosframe
{
    /// <summary> Rich-text tags for log lines. </summary>
    public static class xUnityTag
    {
        public static string FontColor(object text, string color)
        {
            return "<color=" + color + ">" + text + "</color>";
        }
    }
}
