// This class provides an enum where all the quality 
// selection, selections can be found
namespace ProSpeed_Wavecraft
{
    //============================================================================================
    // Quality Detail
    //============================================================================================
    public enum WaterDetail
    {
        VeryLow,
        Low,
        Medium,
        High
    }

    public enum TextureQuality
    {
        Low,
        Medium,
        High
    }

    public enum GeometryDetail
    {
        Regular,
        Extended
    }

    public enum TextureFilter
    {
        Point, Linear, Anisotroph
    }
}
