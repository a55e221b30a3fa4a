/*
 * Frame alignment values: nine top, middle and bottom positions numbered 0 to 8, None at 9, and
 * six Only values from 10 to 15.
 */
namespace Dalderel.XFrame
{
    public enum XFrameAlignment
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
        None = 9,
        LeftOnly = 10,
        RightOnly = 11,
        BottomOnly = 12,
        TopOnly = 13,
        MiddleOnly = 14,
        CenterOnly = 15,
    }
}
