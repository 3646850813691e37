using System;

namespace Mosframe
{
    /// <summary> Rows kept as their JSON text by key (what a remote table last received). </summary>
    [Serializable]
    public class xRemoteStringTable : xIndexDictionary<long, string>
    {
    }
}
