/*
 * Drives the animator by hand with GameTime steps. A listener records the position each time it is
 * notified, so the tests can check the eased values, the stop at the end and the end handler.
 */
using System;
using Dalderel.Animation;
using Microsoft.Xna.Framework;
using Xunit;

namespace Wavecraft.Tests
{
    public class AnimatorTests
    {
        private class RecordingListener : IXAnimationListener
        {
            public IXAnimator Animator { get; set; }
            /// <summary>
            /// -1 means the listener has not been notified yet. Activate must notify at once,
            /// because the next assertion expects 0.
            /// </summary>
            public float LastPosition = -1;

            public void React()
            {
                LastPosition = Animator.Position;
            }
        }

        /// <summary>
        /// Only the elapsed time is set, so the tests rely on the animator advancing by
        /// ElapsedGameTime.
        /// </summary>
        private static GameTime Step(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void AnimatorReachesItsEndValueAndNotifiesItsListenerAndEndHandler()
        {
            var animator = new XMultiAnimator { AnimationTime = TimeSpan.FromSeconds(1), AnimationPositionExponent = 2 };
            var listener = new RecordingListener();
            animator.AddListener(listener);
            bool ended = false;
            animator.OnAnimationEnded += a => ended = true;

            animator.Activate();
            Assert.Equal(0f, listener.LastPosition);
            animator.Update(Step(0.5));
            // Half of the one-second time with exponent 2 gives 0.5 squared, which is 0.25.
            Assert.Equal(0.25f, listener.LastPosition, 3);
            Assert.False(ended);
            // 0.5 + 0.75 = 1.25 s, which passes the one-second time. The position must then stop
            // at 1, the end handler must fire and the animator must deactivate.
            animator.Update(Step(0.75));
            Assert.Equal(1f, listener.LastPosition);
            Assert.True(ended);
            Assert.False(animator.Active);
        }

        [Fact]
        public void ReversedAnimatorRunsFromOneToZero()
        {
            var animator = new XMultiAnimator { AnimationTime = TimeSpan.FromSeconds(1) };
            var listener = new RecordingListener();
            animator.AddListener(listener);

            animator.Activate(true);
            Assert.Equal(1f, listener.LastPosition);
            animator.Update(Step(2));
            Assert.Equal(0f, listener.LastPosition);
        }
    }
}
