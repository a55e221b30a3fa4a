/*
 * Names the six animation styles for UI elements, including None.
 */
namespace ProSpeed_Wavecraft.UI.Theme
{
    public enum AnimationStyle
    {
        QuickSelect,
        FlyAwaySelect,
        FlyAwaySelectWithRotation,
        SlideIn,
        SlideOut,
        None
    }
}
