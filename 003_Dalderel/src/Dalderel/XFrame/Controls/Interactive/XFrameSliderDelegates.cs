/*
 * Handler signatures raised with the slider when dragging starts and when it finishes.
 */
namespace Dalderel.XFrame.Controls.Interactive
{
    public delegate void XFrameSliderDraggingFinished(XFrameSlider sender);

    public delegate void XFrameSliderDraggingStarted(XFrameSlider sender);
}
