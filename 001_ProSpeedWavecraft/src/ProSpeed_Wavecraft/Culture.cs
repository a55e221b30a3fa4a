// This class provides an enum where all the culture 
// selections can be found
namespace ProSpeed_Wavecraft
{
    public enum Culture
    {
        DEFAULT,
        ENGLISH,
        DEUTSCH,
        FRANCAIS
    }
}
