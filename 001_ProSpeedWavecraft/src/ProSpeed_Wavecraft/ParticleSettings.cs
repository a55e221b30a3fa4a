// This class provides an enum where all particle settings
// and adjustments can be found
namespace ProSpeed_Wavecraft
{
    public enum ParticleSettings
    {
        Off, Low, High
    }
}
