/*
 * Draws a text label that slides and fades between a hidden position and a shown position. Build
 * must run before either Start method, because it creates the animator those methods configure and
 * adds it to the scene. A state field makes a repeated appear or disappear call do nothing. When
 * the animator reports an end, it runs whichever callback the last Start method set, which only
 * hides the label after a disappear.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.XFrame.Core;

namespace ProSpeed_Wavecraft.UI.Controls
{
    public class GameLabel : XFrameText, IXEntityFactory
    {
        private delegate void AnimationEnded();

        private AnimationEnded _animationEnded;
        private XFrameControlAnimator _animator;
        private Color _defaultColor = Color.White;
        /// <summary>
        /// The label starts in the disappeared state, so the first StartDisappearAnimation does
        /// nothing and the first StartAppearAnimation runs.
        /// </summary>
        private GameButtonState _state = GameButtonState.DisappearedOrDisappearing;

        public GameLabel(String text, Vector2 appearedPosition, Vector2 disappearedPosition) : base(text, appearedPosition)
        {
            AppearedPosition = appearedPosition;
            DisappearedPosition = disappearedPosition;

            Visible = false;
            DrawOderIndex = 100000;
        }

        public Vector2 AppearedPosition { get; set; }
        public Vector2 DisappearedPosition { get; set; }
        public Color DefaultColor
        {
            get { return _defaultColor; }
            set { _defaultColor = value; }
        }

        #region IXEntityFactory Members

        public void Build(XScene scene)
        {
            _animator = new XFrameControlAnimator(this)
            {
                ForceUpdate = true,
            };
            _animator.OnAnimationEnded += _animator_OnAnimationEnded;
            scene.Add(_animator);
        }

        private void _animator_OnAnimationEnded(IXAnimator animator)
        {
            // The appear animation leaves this callback null, so the end of an appear changes
            // nothing.
            if (_animationEnded != null) _animationEnded();
        }

        #endregion

        private void DisappearAnimationEnded()
        {
            Visible = false;
        }

        public void StartAppearAnimation()
        {
            if (_state == GameButtonState.AppearedOrAppearing) return;
            _state = GameButtonState.AppearedOrAppearing;
            // The callback is cleared so that a disappear cut short by this appear does not hide
            // the label when the reused animator finishes.
            _animationEnded = null;
            // The colour is set to transparent before Visible is turned on, matching the
            // animator's start colour.
            Color = Color.Transparent;
            Visible = true;

            _animator.StartPosition = DisappearedPosition;
            _animator.EndPosition = AppearedPosition;
            _animator.StartColor = Color.Transparent;
            _animator.EndColor = DefaultColor;
            _animator.AnimateColor = true;
            _animator.AnimatePosition = true;
            _animator.AnimationPositionExponent = .2f;
            _animator.AnimationTime = TimeSpan.FromSeconds(.65f);

            _animator.Activate();
        }

        public void StartDisappearAnimation()
        {
            if (_state == GameButtonState.DisappearedOrDisappearing) return;
            _state = GameButtonState.DisappearedOrDisappearing;
            // At the end of this animation the label is hidden again.
            _animationEnded = DisappearAnimationEnded;

            // The animation always starts from AppearedPosition and DefaultColor. If an appear is
            // interrupted midway, the label jumps there before sliding out.
            _animator.EndPosition = DisappearedPosition;
            _animator.StartPosition = AppearedPosition;
            _animator.EndColor = Color.Transparent;
            _animator.StartColor = DefaultColor;
            _animator.AnimateColor = true;
            _animator.AnimatePosition = true;
            _animator.AnimationPositionExponent = 2;
            _animator.AnimationTime = TimeSpan.FromSeconds(.55f);

            _animator.Activate();
        }
    }
}
