namespace Dalderel.XFrame.Helper
{
    public enum XFrameAlignment
    {
        Center = 0,
        LeftMiddle = 1,
        RightMiddle = 2,
    }
}
