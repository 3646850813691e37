using System;

namespace Mosframe
{
    /// <summary>
    /// Names the row class of a table component: <c>[xUnityObjectTableRow(typeof(Row))]</c>.
    /// The table allocates rows of this type when it loads or maps them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class xUnityObjectTableRowAttribute : Attribute
    {
        public Type RowType;

        public xUnityObjectTableRowAttribute(Type RowType) { this.RowType = RowType; }
    }
}
