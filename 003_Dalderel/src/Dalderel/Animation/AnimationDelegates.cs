/*
 * Handler signatures for an animator's start and end notifications.
 */
namespace Dalderel.Animation
{
    public delegate void AnimationEnded(IXAnimator animator);

    public delegate void AnimationStarted(IXAnimator animator);
}
