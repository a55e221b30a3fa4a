// This class provides an enum where all the different
// type of items can be found
namespace ProSpeed_Wavecraft
{
    public enum GameItemType
    {
        Boat, Skin, Upgrade, Other
    }
}
