/*
 * Holds display and capture options; capturing starts enabled.
 */
namespace Dalderel.Core
{
    public class XGameSettings
    {
        public bool Antialiasing;
        public bool EnableCapturing = true;
        public int Height;
        public bool TrueColor;
        public int Width;
    }
}
