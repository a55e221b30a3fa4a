/*
 * Animates a screen control between a start and an end state: colour, position, rotation and
 * scale, each only while its Animate flag is set, blended by the animator's Position.
 */
using Microsoft.Xna.Framework;
using Dalderel.XFrame.Core;

namespace Dalderel.Animation.Listeners
{
    /// <summary>
    /// Each channel blends on its own, so any mix of colour, position, rotation and scale can run
    /// on one control.
    /// </summary>
    public class XFrameControlAnimationListener : IXAnimationListener
    {
        public XFrameControlAnimationListener(IXFrameControl control)
        {
            Control = control;
        }

        /// <summary>
        /// These shortcut constructors set one start and end pair and turn on only that channel;
        /// the others stay off.
        /// </summary>
        public XFrameControlAnimationListener(IXFrameControl control, Color startColor, Color endColor)
            : this(control)
        {
            StartColor = startColor;
            EndColor = endColor;
            AnimateColor = true;
        }

        public XFrameControlAnimationListener(IXFrameControl control, Vector2 startPosition, Vector2 endPosition)
            : this(control)
        {
            StartPosition = startPosition;
            EndPosition = endPosition;
            AnimatePosition = true;
        }

        /// <summary>
        /// This must be set before React runs, since React reads Animator.Position with no null
        /// check; XFrameControlAnimator and XMultiAnimator.AddListener both set it.
        /// </summary>
        public IXAnimator Animator { get; set; }
        public IXFrameControl Control { get; set; }

        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public bool AnimateColor { get; set; }

        public Vector2 StartPosition { get; set; }
        public Vector2 EndPosition { get; set; }
        public bool AnimatePosition { get; set; }

        public float StartRotation { get; set; }
        public float EndRotation { get; set; }
        public bool AnimateRotation { get; set; }

        public float StartScale { get; set; }
        public float EndScale { get; set; }
        public bool AnimateScale { get; set; }

        public void React()
        {
            Apply(Animator.Position);
        }

        /// <summary>
        /// Apply takes the blend factor directly, so a state can be applied without an animator: 0
        /// gives the start values and 1 the end values.
        /// </summary>
        internal void Apply(float position)
        {
            // A missing control makes the step a no-op rather than an error.
            if (Control == null)
                return;
            if (AnimateColor)
                Control.Color = Color.Lerp(StartColor, EndColor, position);
            if (AnimatePosition)
                Control.Position = Vector2.Lerp(StartPosition, EndPosition, position);
            // Rotation is a plain float blend, so from 0 to 2π it turns a full circle rather than
            // the short way: at position 0.25 it gives π/2.
            if (AnimateRotation)
                Control.Rotation = MathHelper.Lerp(StartRotation, EndRotation, position);
            // Example: StartScale 1, EndScale 3 and position 0.5 give Scale 2. A position outside
            // 0 to 1, as a curve can give, goes past the end values.
            if (AnimateScale)
                Control.Scale = MathHelper.Lerp(StartScale, EndScale, position);
        }
    }
}
