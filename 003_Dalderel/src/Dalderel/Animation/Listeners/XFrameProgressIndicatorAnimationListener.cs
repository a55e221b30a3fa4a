/*
 * Moves a progress indicator's slider from a start to an end fraction with the animator's Position.
 */
using Microsoft.Xna.Framework;
using Dalderel.XFrame.Controls;

namespace Dalderel.Animation.Listeners
{
    public class XFrameProgressIndicatorAnimationListener : IXAnimationListener
    {
        public XFrameProgressIndicatorAnimationListener(XFrameProgressIndicator progressIndicator, float startPosition, float endPosition)
        {
            ProgressIndicator = progressIndicator;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public IXAnimator Animator { get; set; }
        public XFrameProgressIndicator ProgressIndicator { get; set; }
        public float StartPosition { get; set; }
        public float EndPosition { get; set; }

        public void React()
        {
            // Nothing is clamped or null-checked here, so ProgressIndicator and Animator must both
            // be set before the first step. With StartPosition 0.2, EndPosition 0.8 and Position
            // 0.5, the slider goes to 0.5.
            ProgressIndicator.SliderPosition = MathHelper.Lerp(StartPosition, EndPosition, Animator.Position);
        }
    }
}
