/*
 * Handler signatures for screen transitions. There is one started and one finished delegate for
 * each of closing, covering, disabling, enabling and uncovering, and all of them receive the
 * screen concerned.
 */
namespace Dalderel.ScreenManagement
{
    public delegate void ScreenFinishedClosing(XGameScreen screen);

    public delegate void ScreenFinishedCovering(XGameScreen screen);

    public delegate void ScreenFinishedDisabling(XGameScreen screen);

    public delegate void ScreenFinishedEnabling(XGameScreen screen);

    public delegate void ScreenFinishedUncovering(XGameScreen screen);

    public delegate void ScreenStartedClosing(XGameScreen screen);

    public delegate void ScreenStartedCovering(XGameScreen screen);

    public delegate void ScreenStartedDisabling(XGameScreen screen);

    public delegate void ScreenStartedEnabling(XGameScreen screen);

    public delegate void ScreenStartedUncovering(XGameScreen screen);
}
