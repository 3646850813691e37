using System;

namespace Mosframe
{
    /// <summary>
    /// Shows an int field in the inspector as one of the int constants of a class
    /// (<c>[xConstIntEnum(typeof(eResultCode), true)]</c>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class xConstIntEnumAttribute : Attribute
    {
        public Type ConstType;
        public bool ShowValue;

        public xConstIntEnumAttribute(Type ConstType, bool ShowValue = false)
        {
            this.ConstType = ConstType;
            this.ShowValue = ShowValue;
        }
    }
}
