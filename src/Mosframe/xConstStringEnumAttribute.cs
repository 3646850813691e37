using System;

namespace Mosframe
{
    /// <summary>
    /// Shows a string field in the inspector as one of the string constants of a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class xConstStringEnumAttribute : Attribute
    {
        public Type ConstType;
        public bool ShowValue;

        public xConstStringEnumAttribute(Type ConstType, bool ShowValue = false)
        {
            this.ConstType = ConstType;
            this.ShowValue = ShowValue;
        }
    }
}
