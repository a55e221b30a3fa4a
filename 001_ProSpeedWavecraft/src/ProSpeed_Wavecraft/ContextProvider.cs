/*
 * Static holder for two constants used inside the assembly, a string key and an integer version,
 * with no behaviour.
 */
using xpl = Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using DPSF;

namespace ProSpeed_Wavecraft
{
    internal static class ContextProvider
    {
        public const string PROFILE_KEY = "PROFILE";
        public const int CONTEXT_VERSION = 10;
    }
}
