using System;

namespace Mosframe
{
    /// <summary> A key/value pair of strings with an on/off check (script lists). </summary>
    [Serializable]
    public class xStringCheckKeyPair
    {
        public bool Check = true;
        public string Key;
        public string Value;

        public xStringCheckKeyPair() { }
        public xStringCheckKeyPair(bool Check, string Key, string Value) { this.Check = Check; this.Key = Key; this.Value = Value; }
    }
}
