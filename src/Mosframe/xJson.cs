using System;
using LitJson;

namespace Mosframe
{
    /// <summary> JSON text to xJsonData and back (LitJson does the parsing). </summary>
    public static class xJson
    {
        /// <summary> The decoded value, or null for empty or malformed text. </summary>
        public static xJsonData Decode(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0) return null;
            try
            {
                return xJsonData.From(JsonMapper.ToObject(text));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary> JSON text of a value: objects give their public fields (see xObject.ToJsonData). </summary>
        public static string Encode(object value)
        {
            return xObject.ToJsonData(value).ToJson();
        }
    }
}
