/*
 * An animator for one screen control: it carries the start and end states of an
 * XFrameControlAnimationListener and applies them to its Control at each step.
 */
using Microsoft.Xna.Framework;
using Dalderel.Animation.Listeners;
using Dalderel.XFrame.Core;

namespace Dalderel.Animation.Animators
{
    /// <summary>
    /// Every Animate flag starts false, because this constructor uses the control-only listener
    /// constructor, so setting only a start and end value changes nothing until that channel's flag
    /// is set.
    /// </summary>
    public class XFrameControlAnimator : XBaseAnimator
    {
        /// <summary>
        /// The listener holds all start, end and flag state, and the animator only forwards to it,
        /// so changing a property here changes what the next step applies.
        /// </summary>
        private readonly XFrameControlAnimationListener _listener;

        public XFrameControlAnimator(IXFrameControl control)
        {
            // Setting Animator lets the listener read this animator's Position in React, which
            // reads Animator.Position without a null check.
            _listener = new XFrameControlAnimationListener(control) { Animator = this };
        }

        /// <summary>
        /// Control may be replaced between steps, and a null Control turns each step into a no-op
        /// because Apply returns early.
        /// </summary>
        public IXFrameControl Control { get { return _listener.Control; } set { _listener.Control = value; } }

        public Color StartColor { get { return _listener.StartColor; } set { _listener.StartColor = value; } }
        public Color EndColor { get { return _listener.EndColor; } set { _listener.EndColor = value; } }
        public bool AnimateColor { get { return _listener.AnimateColor; } set { _listener.AnimateColor = value; } }

        public Vector2 StartPosition { get { return _listener.StartPosition; } set { _listener.StartPosition = value; } }
        public Vector2 EndPosition { get { return _listener.EndPosition; } set { _listener.EndPosition = value; } }
        public bool AnimatePosition { get { return _listener.AnimatePosition; } set { _listener.AnimatePosition = value; } }

        public float StartRotation { get { return _listener.StartRotation; } set { _listener.StartRotation = value; } }
        public float EndRotation { get { return _listener.EndRotation; } set { _listener.EndRotation = value; } }
        public bool AnimateRotation { get { return _listener.AnimateRotation; } set { _listener.AnimateRotation = value; } }

        public float StartScale { get { return _listener.StartScale; } set { _listener.StartScale = value; } }
        public float EndScale { get { return _listener.EndScale; } set { _listener.EndScale = value; } }
        public bool AnimateScale { get { return _listener.AnimateScale; } set { _listener.AnimateScale = value; } }

        /// <summary>
        /// The base class calls this at Activate and after each Update moves LinearPosition, and
        /// the listener reads Position, so an overridden Position, such as the curve subclass's,
        /// shapes all four blends.
        /// </summary>
        protected override void Update()
        {
            _listener.React();
        }
    }
}
