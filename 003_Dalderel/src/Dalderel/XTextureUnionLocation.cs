/*
 * Four sides, right, bottom, top and left, numbered 0 to 3.
 */
namespace Dalderel
{
    public enum XTextureUnionLocation
    {
        Right = 0,
        Bottom = 1,
        Top = 2,
        Left = 3,
    }
}
