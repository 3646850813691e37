using System;

namespace Mosframe
{
    /// <summary>
    /// Shows a field read-only in the inspector; has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class xReadOnlyAttribute : Attribute
    {
    }
}
