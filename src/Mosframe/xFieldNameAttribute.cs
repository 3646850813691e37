using System;

namespace Mosframe
{
    /// <summary>
    /// The name a field has in table files and in server replies, when it differs from the C#
    /// field name: <c>[xFieldName("Error")] public int ResultCode;</c>. A number names a numbered
    /// column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class xFieldNameAttribute : Attribute
    {
        public string Name;

        public xFieldNameAttribute(string Name) { this.Name = Name; }
        public xFieldNameAttribute(int Number) { this.Name = Number.ToString(); }
    }
}
