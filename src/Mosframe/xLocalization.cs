using System;

namespace Mosframe
{
    /// <summary>
    /// Turns language keys into text. The game sets Localizer (Localization.Get); until then a
    /// key is returned as it is.
    /// </summary>
    public static class xLocalization
    {
        public static Func<string, string> Localizer;

        public static string Get(string key)
        {
            if (string.IsNullOrEmpty(key) || Localizer == null) return key;
            return Localizer(key);
        }
    }
}
