/*
 * Helper alignment values; Left, LEFT and CenterLeft alias LeftMiddle, and Right aliases
 * RightMiddle.
 */
namespace Dalderel.XFrame.Helper
{
    public enum XFrameAlignment
    {
        Center = 0,
        LeftMiddle = 1,
        RightMiddle = 2,
        Bottom = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Left = LeftMiddle,
        LEFT = LeftMiddle,
        CenterLeft = LeftMiddle,
        Right = RightMiddle,
    }
}
