/*
 * Holds the UI colors and turns an AnimationStyle into concrete animator settings. Three short
 * SetAnimationStyle overloads fill in missing arguments from the animator's control (current Color
 * and Position, no offset) and forward to the five-argument version. A separate overload does the
 * same for a XFrameControlAnimationListener: per-control start/end values and channel flags go to
 * the listener, while duration and exponent go to the XMultiAnimator. Start values such as color,
 * scale and rotation are read from the control when the method is called, not when the animation
 * plays. Any style without a case throws NotImplementedException.
 */
using System;
using Dalderel.Animation.Animators;
using Dalderel.Animation.Listeners;
using Dalderel.Animation;
using Microsoft.Xna.Framework;

namespace TallaNia.UI.Theme
{
    /// <summary>
    /// Color and transparency settings shared by the UI. ThemeProvider fills in the default values,
    /// and SetAnimationStyle reads HighlightColor for QuickSelect.
    /// </summary>
    public class Theme
    {
        /// <summary>
        /// The BackroundColor
        /// </summary>
        public Color BackgroundColor { get; set; }
        /// <summary>
        /// The ForegroundColor
        /// </summary>
        public Color FordergroundColor { get; set; }
        /// <summary>
        /// The HighlightColor
        /// </summary>
        public Color HighlightColor { get; set; }
        /// <summary>
        /// The ListItemColor1
        /// </summary>
        public Color ListItemColor1 { get; set; }
        /// <summary>
        /// The ListItemColor2
        /// </summary>
        public Color ListItemColor2 { get; set; }
        /// <summary>
        /// The Transparancy of the Background polygon
        /// </summary>
        public float PolygonTransparency { get; set; }

        /// <summary>
        /// Sets the animation style/behavior of an animator
        /// </summary>
        /// <param name="animator">The animator to set the style for</param>
        /// <param name="style">The animation style which will be set</param>
        /// <param name="appearPositionOffset">A position offset used for the animation</param>
        public void SetAnimationStyle(XFrameControlAnimator animator, AnimationStyle style, Vector2 appearPositionOffset)
        {

            // Uses the control's current Color and Position as the resting state. SlideIn
            // therefore ends where the control is now and starts at Position +
            // appearPositionOffset.
            SetAnimationStyle(animator, style, appearPositionOffset, animator.Control.Color, animator.Control.Position);

        }

        /// <summary>
        /// Sets the animation style/behavior of an animator
        /// </summary>
        /// <param name="animator">The animator to set the style for</param>
        /// <param name="style">The animation style which will be set</param>
        public void SetAnimationStyle(XFrameControlAnimator animator, AnimationStyle style)
        {

            // No offset is given, so for SlideIn and SlideOut the start and end positions are the
            // same. Only the color fade is visible.
            SetAnimationStyle(animator, style, Vector2.Zero, animator.Control.Color, animator.Control.Position);

        }

        /// <summary>
        /// Sets the animation style/behavior of an animator
        /// </summary>
        /// <param name="animator">The animator to set the style for</param>
        /// <param name="style">The animation style which will be set</param>
        /// <param name="defaultColor">The default color of the control</param>
        public void SetAnimationStyle(XFrameControlAnimator animator, AnimationStyle style, Color defaultColor)
        {

            // Lets the caller give the resting color instead of the control's current one. This
            // matters for QuickSelect and SlideIn, which end on defaultColor, when the control's
            // current color is not its normal color.
            SetAnimationStyle(animator, style, Vector2.Zero, defaultColor, animator.Control.Position);

        }

        /// <summary>
        /// Sets the animation style/behavior of an animator
        /// </summary>
        /// <param name="animator">The animator to set the style for</param>
        /// <param name="style">The animation style which will be set</param>
        /// <param name="defaultColor">The default color of the control</param>
        public void SetAnimationStyle(XFrameControlAnimator animator, AnimationStyle style, Vector2 appearPositionOffset, Color defaultColor, Vector2 defaultPosition)
        {

            // Each case sets the on/off flag of every channel it touches. For channels it turns
            // off, the start/end values stay as they were.
            switch (style)
            {
                // Turns off every channel and sets a zero duration with a linear exponent of 1.
                case AnimationStyle.None:
                    {
                        animator.AnimateColor = false;
                        animator.AnimatePosition = false;
                        animator.AnimateRotation = false;
                        animator.AnimateScale = false;
                        animator.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.0);
                        animator.AnimationPositionExponent = 1f;
                        break;
                    }
                // Fades from the current color to transparent while growing from the current scale
                // to 3, over 0.65 s with exponent 5. For example, a control at scale 1 ends three
                // times larger. Position and rotation stay fixed.
                case AnimationStyle.FlyAwaySelect:
                    {
                        animator.StartColor = animator.Control.Color;
                        animator.EndColor = Color.Transparent;
                        animator.StartScale = animator.Control.Scale;
                        animator.EndScale = 3f;
                        animator.AnimateColor = true;
                        animator.AnimatePosition = false;
                        animator.AnimateRotation = false;
                        animator.AnimateScale = true;
                        animator.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.65f);
                        animator.AnimationPositionExponent = 5f;
                        break;
                    }
                // Like FlyAwaySelect, but also rotates to the mirrored angle. For example, a
                // rotation of 0.3 ends at -0.3. A rotation of 0 gives start and end both 0, so
                // nothing visibly turns.
                case AnimationStyle.FlyAwaySelectWithRotation:
                    {
                        animator.StartColor = animator.Control.Color;
                        animator.EndColor = Color.Transparent;
                        animator.StartRotation = animator.Control.Rotation;
                        animator.EndRotation = animator.Control.Rotation * -1.0f;
                        animator.StartScale = animator.Control.Scale;
                        animator.EndScale = 3f;
                        animator.AnimateColor = true;
                        animator.AnimatePosition = false;
                        animator.AnimateRotation = true;
                        animator.AnimateScale = true;
                        animator.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.65f);
                        animator.AnimationPositionExponent = 5f;
                        break;
                    }
                // Flashes from this theme's HighlightColor back to defaultColor in 0.45 s. Only
                // color is animated, so size and place stay unchanged.
                case AnimationStyle.QuickSelect:
                    {
                        animator.StartColor = HighlightColor;
                        animator.EndColor = defaultColor;
                        animator.AnimateColor = true;
                        animator.AnimatePosition = false;
                        animator.AnimateRotation = false;
                        animator.AnimateScale = false;
                        animator.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.45f);
                        animator.AnimationPositionExponent = 2f;
                        break;
                    }
                // Fades in from fully transparent while moving from the offset position to
                // defaultPosition. For example, a default of (100,50) with offset (-200,0) starts
                // at (-100,50). It uses exponent 0.2, which is lower than the other styles.
                case AnimationStyle.SlideIn:
                    {
                        // Written straight to the control, not animated. The reset happens as soon
                        // as the style is set, so a control left at scale 3 by a fly-away starts
                        // at normal size.
                        animator.Control.Scale = 1.0f;
                        animator.StartColor = Color.FromNonPremultiplied(0, 0, 0, 0);
                        animator.EndColor = defaultColor;
                        animator.StartPosition = defaultPosition + appearPositionOffset;
                        animator.EndPosition = defaultPosition;
                        animator.AnimateColor = true;
                        animator.AnimatePosition = true;
                        animator.AnimateRotation = false;
                        animator.AnimateScale = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.55f);
                        animator.AnimationPositionExponent = 0.2f;
                        break;
                    }
                // The reverse of SlideIn: it fades from the control's current color to transparent
                // and moves from defaultPosition to defaultPosition + offset. Unlike SlideIn, it
                // leaves the control's scale as it is and ignores defaultColor.
                case AnimationStyle.SlideOut:
                    {
                        animator.StartColor = animator.Control.Color;
                        animator.EndColor = Color.FromNonPremultiplied(0, 0, 0, 0);
                        animator.EndPosition = defaultPosition + appearPositionOffset;
                        animator.StartPosition = defaultPosition;
                        animator.AnimateColor = true;
                        animator.AnimatePosition = true;
                        animator.AnimateRotation = false;
                        animator.AnimateScale = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.55f);
                        animator.AnimationPositionExponent = 2f;
                        break;
                    }
                // Adding a value to AnimationStyle needs a matching case here and in the listener
                // overload, or using it throws.
                default:
                    {
                        throw new NotImplementedException();
                    }
            }

        }

        /// <summary>
        /// Sets a animation style/behaviour for a XFrameControlAnimationListener
        /// </summary>
        /// <param name="animator">The XMultiAnimator used for animation</param>
        /// <param name="animationListener">The XFrameControlAnimationListener which should be modified</param>
        /// <param name="style">The animation style which should be applied</param>
        /// <param name="appearPositionOffset">A offset to the default Position</param>
        /// <param name="defaultColor">The default color/control state after the animation ended</param>
        /// <param name="defaultPosition">The default (not animated) position of the element</param>
        public void SetAnimationStyle(XMultiAnimator animator, XFrameControlAnimationListener animationListener, AnimationStyle style, Vector2 appearPositionOffset, Color defaultColor, Vector2 defaultPosition)
        {

            // Same styles as above, split between two objects. Start/end values and flags go to
            // the listener, while AnimationTime and AnimationPositionExponent go to the shared
            // XMultiAnimator. When several listeners are set up on one animator, the last call
            // sets the duration and exponent for all of them.
            switch (style)
            {
                // Turns off the listener's channels and sets the animator to zero duration with
                // exponent 1.
                case AnimationStyle.None:
                    {
                        animationListener.AnimateColor = false;
                        animationListener.AnimatePosition = false;
                        animationListener.AnimateRotation = false;
                        animationListener.AnimateScale = false;
                        animationListener.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.0);
                        animator.AnimationPositionExponent = 1f;
                        break;
                    }
                // Fade to transparent and grow to scale 3 from the listener's control's current
                // color and scale, with 0.65 s at exponent 5 on the animator.
                case AnimationStyle.FlyAwaySelect:
                    {
                        animationListener.StartColor = animationListener.Control.Color;
                        animationListener.EndColor = Color.Transparent;
                        animationListener.StartScale = animationListener.Control.Scale;
                        animationListener.EndScale = 3f;
                        animationListener.AnimateColor = true;
                        animationListener.AnimatePosition = false;
                        animationListener.AnimateRotation = false;
                        animationListener.AnimateScale = true;
                        animationListener.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.65f);
                        animator.AnimationPositionExponent = 5f;
                        break;
                    }
                // Also mirrors the rotation, so a control at 0.3 ends at -0.3. At rotation 0 it
                // does not visibly turn.
                case AnimationStyle.FlyAwaySelectWithRotation:
                    {
                        animationListener.StartColor = animationListener.Control.Color;
                        animationListener.EndColor = Color.Transparent;
                        animationListener.StartRotation = animationListener.Control.Rotation;
                        animationListener.EndRotation = animationListener.Control.Rotation * -1.0f;
                        animationListener.StartScale = animationListener.Control.Scale;
                        animationListener.EndScale = 3f;
                        animationListener.AnimateColor = true;
                        animationListener.AnimatePosition = false;
                        animationListener.AnimateRotation = true;
                        animationListener.AnimateScale = true;
                        animationListener.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.65f);
                        animator.AnimationPositionExponent = 5f;
                        break;
                    }
                // Flashes from the theme's HighlightColor to defaultColor, with 0.45 s at exponent
                // 2 on the animator.
                case AnimationStyle.QuickSelect:
                    {
                        animationListener.StartColor = HighlightColor;
                        animationListener.EndColor = defaultColor;
                        animationListener.AnimateColor = true;
                        animationListener.AnimatePosition = false;
                        animationListener.AnimateRotation = false;
                        animationListener.AnimateScale = false;
                        animationListener.AnimatePosition = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.45f);
                        animator.AnimationPositionExponent = 2f;
                        break;
                    }
                // As in the other overload, the control's scale is reset to 1 immediately. It then
                // fades in from transparent at defaultPosition + offset toward defaultPosition.
                case AnimationStyle.SlideIn:
                    {
                        animationListener.Control.Scale = 1.0f;
                        animationListener.StartColor = Color.FromNonPremultiplied(0, 0, 0, 0);
                        animationListener.EndColor = defaultColor;
                        animationListener.StartPosition = defaultPosition + appearPositionOffset;
                        animationListener.EndPosition = defaultPosition;
                        animationListener.AnimateColor = true;
                        animationListener.AnimatePosition = true;
                        animationListener.AnimateRotation = false;
                        animationListener.AnimateScale = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.55f);
                        animator.AnimationPositionExponent = 0.2f;
                        break;
                    }
                // Fades out from the control's current color while moving away by the offset. The
                // scale is left untouched.
                case AnimationStyle.SlideOut:
                    {
                        animationListener.StartColor = animationListener.Control.Color;
                        animationListener.EndColor = Color.FromNonPremultiplied(0, 0, 0, 0);
                        animationListener.EndPosition = defaultPosition + appearPositionOffset;
                        animationListener.StartPosition = defaultPosition;
                        animationListener.AnimateColor = true;
                        animationListener.AnimatePosition = true;
                        animationListener.AnimateRotation = false;
                        animationListener.AnimateScale = false;
                        animator.AnimationTime = TimeSpan.FromSeconds(0.55f);
                        animator.AnimationPositionExponent = 2f;
                        break;
                    }
                // Unhandled styles throw here too, so both switches must cover the same set of
                // styles.
                default:
                    {
                        throw new NotImplementedException();
                    }
            }

        }

    }
}
