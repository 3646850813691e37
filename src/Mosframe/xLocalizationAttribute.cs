using System;

namespace Mosframe
{
    /// <summary>
    /// Marks a string field whose table value is a language key; xLocalization.Get turns it into
    /// text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class xLocalizationAttribute : Attribute
    {
    }
}
