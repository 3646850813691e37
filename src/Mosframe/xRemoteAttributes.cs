using System;
using System.Collections.Generic;

namespace Mosframe
{
    /// <summary>
    /// An object read from JSON (a row's "Attribute" text): the constructors map the JSON's
    /// members onto the public fields of the subclass ([xFieldName] gives a field's JSON name);
    /// (string) gives its JSON text back.
    /// </summary>
    [Serializable]
    public class xRemoteAttributes : xObject
    {
        [NonSerialized] readonly HashSet<string> received = new HashSet<string>();

        public xRemoteAttributes() { }
        public xRemoteAttributes(string JsonString) { Load(xJson.Decode(JsonString)); }
        public xRemoteAttributes(xJsonData JsonData) { Load(JsonData); }

        void Load(xJsonData data)
        {
            if (data == null || !data.IsObject) return;
            foreach (var pair in data.Object)
                if (SetMember(this, pair.Key, pair.Value)) received.Add(pair.Key);
        }

        /// <summary> True when the member named Name was given a value by the JSON. </summary>
        public bool IsValue(string Name)
        {
            var m = GetMembers(GetType()).Get(Name);
            return m != null && (received.Contains(m.FieldName) || received.Contains(m.Name));
        }

        public string ToJson() { return ToJsonData(this).ToJson(); }

        public override string ToString() { return ToJson(); }

        public static explicit operator string(xRemoteAttributes Attributes) { return Attributes == null ? null : Attributes.ToJson(); }
    }
}
