/*
 * Contract for an object that holds an animator and exposes a React call.
 */
namespace Dalderel.Animation
{
    public interface IXAnimationListener
    {
        IXAnimator Animator { get; set; }

        void React();
    }
}
