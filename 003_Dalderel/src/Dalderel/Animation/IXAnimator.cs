/*
 * Contract for an updateable animator with a TimeSpan duration, two position values, a reverse
 * flag, two Activate forms and start and end events.
 */
using System;
using Dalderel.Core.Interfaces;

namespace Dalderel.Animation
{
    public interface IXAnimator : IXUpdateable
    {
        TimeSpan AnimationTime { get; set; }
        float Position { get; }
        float LinearPosition { get; }
        bool Reverse { get; }

        void Activate();
        void Activate(bool reverse);

        event AnimationEnded OnAnimationEnded;
        event AnimationStarted OnAnimationStarted;
    }
}
