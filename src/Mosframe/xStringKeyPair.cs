using System;

namespace Mosframe
{
    /// <summary> A serializable key/value pair of strings (host lists, settings). </summary>
    [Serializable]
    public class xStringKeyPair
    {
        public string Key;
        public string Value;

        public xStringKeyPair() { }
        public xStringKeyPair(string Key, string Value) { this.Key = Key; this.Value = Value; }

        public override string ToString() { return Key + "=" + Value; }
    }
}
