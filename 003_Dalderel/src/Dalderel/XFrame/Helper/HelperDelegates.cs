/*
 * Handler signatures for the start and end of a page flip tracker's flip.
 */
namespace Dalderel.XFrame.Helper
{
    public delegate void FlipEnded(PageFlipTracker tracker);

    public delegate void FlipStarted(PageFlipTracker tracker);
}
