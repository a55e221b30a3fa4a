// This class provides an enum where all music settings can be found.
namespace ProSpeed_Wavecraft
{
    public enum MusicSettings
    {
        Stop, Continue, Ask
    }
}
