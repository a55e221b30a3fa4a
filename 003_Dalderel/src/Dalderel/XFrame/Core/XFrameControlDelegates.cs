/*
 * Handler signatures for press, release and tap on an interactive frame control.
 */
namespace Dalderel.XFrame.Core
{
    public delegate void XFrameControlPressed(IXFrameInteractiveControl sender);

    public delegate void XFrameControlReleased(IXFrameInteractiveControl sender);

    public delegate void XFrameControlTapped(IXFrameInteractiveControl sender);
}
