using System;

namespace Mosframe
{
    /// <summary>
    /// The keys of a connection as the game sets them: the level asked for, the server's public
    /// key (from getapp) and the client's secret. It holds them only; requests are sent as they
    /// are.
    /// </summary>
    [Serializable]
    public class SecretManager
    {
        public int SecretLevel;
        public string PublicKey = string.Empty;
        public string SecretKey = string.Empty;
    }
}
