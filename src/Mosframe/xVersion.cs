/*
 * Builds four-part System.Version values from dotted text or from numbers.
 */
using System;

namespace Mosframe
{
    /// <summary>
    /// Version numbers for comparisons: <c>xVersion.ToVersion("0.9.0")</c>; a missing or bad
    /// text gives 0.0.0.0.
    /// </summary>
    public static class xVersion
    {
        public static Version ToVersion(string text)
        {
            Version v;
            if (string.IsNullOrEmpty(text)) return new Version(0, 0, 0, 0);
            var parts = text.Trim().Split('.');
            var n = new int[4];
            for (int i = 0; i < 4 && i < parts.Length; i++) n[i] = xConvert.ToInt32(parts[i], 0);
            v = new Version(n[0], n[1], n[2], n[3]);
            return v;
        }

        public static Version ToVersion(int major, int minor, int build = 0, int revision = 0)
        {
            return new Version(major, minor, build, revision);
        }
    }
}
