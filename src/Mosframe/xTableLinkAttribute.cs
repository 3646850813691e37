using System;

namespace Mosframe
{
    /// <summary>
    /// The field's value must name a row of another table: <c>[xTableLink(typeof(CT_CardInfos),
    /// "CardID")]</c>. xUnityObjectTable.ValidateObject checks it; with several links, one match
    /// is enough. 0 or an empty value means "no link".
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class xTableLinkAttribute : Attribute
    {
        public Type TableType;
        public string FieldName;

        public xTableLinkAttribute(Type TableType, string FieldName)
        {
            this.TableType = TableType;
            this.FieldName = FieldName;
        }
    }
}
