using System;

namespace Mosframe
{
    /// <summary>
    /// A test switch set in the inspector; reads as a plain bool.
    /// </summary>
    [Serializable]
    public struct xUnityTestBoolean
    {
        public bool Value;

        public xUnityTestBoolean(bool value) { Value = value; }

        public static implicit operator bool(xUnityTestBoolean v) { return v.Value; }
        public static implicit operator xUnityTestBoolean(bool v) { return new xUnityTestBoolean(v); }

        public override string ToString() { return Value.ToString(); }
    }
}
