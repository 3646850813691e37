// Unity stand-in: the player that runs the frame loop and reads typed commands (placeholder until the stand-in lands).
using System.IO;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public static void Run(TextReader input, TextWriter output)
        {
        }
    }
}
