/*
 * Animated text button that alternates between two texts by fading: a color-only animator fades
 * the current text from transparent to DefaultColor over three seconds, plays the fade in reverse,
 * and swaps texts whenever a reversed run ends. The base Animator's start and end events pause and
 * resume this fade so it never competes with the theme animations for Color.
 */
using System;
using Microsoft.Xna.Framework;
using TallaNia.UI.Theme;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Core.Interfaces;

namespace TallaNia.UI.Controls
{
    internal class DoubleText : AnimatedTextButton
    {
        private XFrameControlAnimator _alphaAnimator;

        /// <summary>
        /// True while Text1 is displayed; it starts false, so the Text2 handed to the base
        /// constructor shows first.
        /// </summary>
        private bool _label1;

        private string _text1;

        private string _text2;

        /// <summary>
        /// Replaces the base default selection style with FlyAwaySelect; the other three
        /// constructors do the same.
        /// </summary>
        public DoubleText(string text1, string text2)
            : base(text2)
        {
            SelectionAnimationStyle = AnimationStyle.FlyAwaySelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            _text1 = text1;
            _text2 = text2;
        }

        public DoubleText(string text1, string text2, Vector2 position)
            : base(text2, position)
        {
            SelectionAnimationStyle = AnimationStyle.FlyAwaySelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            _text1 = text1;
            _text2 = text2;
        }

        public DoubleText(string text1, string text2, float appereancePositionOffset)
            : base(text2, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.FlyAwaySelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            _text1 = text1;
            _text2 = text2;
        }

        public DoubleText(string text1, string text2, Vector2 position, float appereancePositionOffset)
            : base(text2, position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.FlyAwaySelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            _text1 = text1;
            _text2 = text2;
        }

        /// <summary>
        /// Both setters re-derive Text from the current label, so changing the hidden text shows
        /// only after the next swap.
        /// </summary>
        public string Text1
        {
            get { return _text1; }
            set
            {
                _text1 = value;
                Text = _label1 ? _text1 : _text2;
            }
        }

        public string Text2
        {
            get { return _text2; }
            set
            {
                _text2 = value;
                Text = _label1 ? _text1 : _text2;
            }
        }

        /// <summary>
        /// Calls the base first because the Animator only exists after it; these handlers are added
        /// after the base's own, so they run after them.
        /// </summary>
        public override void Build(XScene scene)
        {
            base.Build(scene);
            Animator.OnAnimationEnded += _animator_OnAnimationEnded;
            Animator.OnAnimationStarted += _animator_OnAnimationStarted;

            _alphaAnimator = new XFrameControlAnimator(this);
            _alphaAnimator.UpdateOderIndex = -1000;
            _alphaAnimator.StartColor = Color.Transparent;
            // Captured once here, so DefaultColor must be set before Build for the fade to reach
            // it.
            _alphaAnimator.EndColor = DefaultColor;
            _alphaAnimator.AnimateColor = true;
            _alphaAnimator.AnimatePosition = false;
            _alphaAnimator.AnimateRotation = false;
            _alphaAnimator.AnimateScale = false;
            _alphaAnimator.AnimationTime = TimeSpan.FromMilliseconds(3000);
            _alphaAnimator.AnimationPositionExponent = 0.25f;
            _alphaAnimator.OnAnimationEnded += _alphaAnimator_OnAnimationEnded;
            // Starts fading right after Build, independent of any screen event.
            _alphaAnimator.Activate();

            scene.Add(_alphaAnimator);
        }

        /// <summary>
        /// Stops the fade whenever a theme animation starts.
        /// </summary>
        private void _animator_OnAnimationStarted(IXAnimator animator)
        {
            _alphaAnimator.Active = false;
        }

        /// <summary>
        /// Restarts the fade after a theme animation if the button is still visible.
        /// </summary>
        private void _animator_OnAnimationEnded(IXAnimator animator)
        {
            if (Visible)
            {
                _alphaAnimator.Activate();
            }
        }

        private void _alphaAnimator_OnAnimationEnded(IXAnimator animator)
        {
            // Swapping only after a reversed run means the text changes at the transparent end of
            // the fade; for example Text2 fades in, fades out, then Text1 replaces it and fades
            // in.
            if (_alphaAnimator.Reverse)
            {
                _label1 = !_label1;
                Text = _label1 ? _text1 : _text2;
            }
            // Restarts with the Reverse flag negated, so forward and reversed runs alternate.
            _alphaAnimator.Activate(!_alphaAnimator.Reverse);
        }
    }
}
