/*
 * Camera modes; the last three names are aliases that share the values of SimpleChase,
 * AdvancedChase and Fixed.
 */
namespace Dalderel.Core.Camera
{
    public enum XSmartCameraMode
    {
        Simple = 0,
        SimpleChase = 1,
        AdvancedChase = 2,
        Fixed = 3,
        Observer = SimpleChase,
        LookAt = AdvancedChase,
        LookAtAndPosition = Fixed,
    }
}
