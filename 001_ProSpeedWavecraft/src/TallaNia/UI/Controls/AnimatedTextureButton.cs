/*
 * Provides menu buttons that play themed animations when their screen is enabled, closed or
 * disabled and when they are tapped, with an optional blink between those animations. Build
 * creates one shared multi-animator and hooks the scene's screen events and the tap event. Each
 * Start method asks Game.Theme to configure that animator for a style, runs a virtual setup hook
 * and activates it. A flag marks a running selection, and when the animator ends it either raises
 * OnSelected or restarts the blink. Input is refused while the animator runs. Two subclasses
 * preset styles and input settings, and a separate text button repeats its animation by restarting
 * it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.LoadingParameters;

namespace TallaNia.UI.Controls
{
    /// <summary>
    /// Raised with the button once its selection animation has finished.
    /// </summary>
    public delegate void AnimatedTextureButtonSelected(AnimatedTextureButton sender);

    public class AnimatedTextureButton : XFrameTextureButton, IXEntityFactory
    {
        /// <summary>
        /// Listener bound to this button; it is registered on Animator and handed to the theme with
        /// every style change.
        /// </summary>
        protected XFrameControlAnimationListener AnimationListener;
        /// <summary>
        /// Created in Build; the Start methods, HandleInput and the blink handler all use it, so
        /// they must not run before Build.
        /// </summary>
        protected XMultiAnimator Animator;
        private AnimationStyle _appereanceAnimationStyle = AnimationStyle.SlideIn;
        private bool _blink;

        private BlinkAnimator _blinkAnimator;
        private Color _defaultColor = Color.White;
        private Vector2 _defaultPosition;
        private AnimationStyle _disappereanceAnimationStyle = AnimationStyle.SlideOut;
        /// <summary>
        /// Decides whether a disappear animation may cut into a running selection. It also makes
        /// the end handler clear the selection flag before raising OnSelected, so handlers can
        /// start a disappear at once.
        /// </summary>
        private bool _disappearAfterSelection = true;
        /// <summary>
        /// Set from a started selection until the animator ends or an appear or disappear replaces
        /// it. While set, it blocks a second selection and any appear, and blocks a disappear when
        /// DisappearAfterSelection is false.
        /// </summary>
        private bool _isPlayingSelectingAnimation;
        private AnimationStyle _selectionAnimationStyle = AnimationStyle.FlyAwaySelectWithRotation;
        public bool DisappearAfterSelection
        {
            get { return _disappearAfterSelection; }
            set { _disappearAfterSelection = value; }
        }

        /// <summary>
        /// Every constructor turns on PixelPerfect; this one leaves the appear offset at zero.
        /// </summary>
        public AnimatedTextureButton()
        {
            AppereancePositionOffset = Vector2.Zero;
            PixelPerfect = true;
        }

        public AnimatedTextureButton(Vector2 position)
            : base(position)
        {
            AppereancePositionOffset = Vector2.Zero;
            PixelPerfect = true;
        }

        /// <summary>
        /// A float offset scales the fixed vector (400, -35): for example 0.5 gives (200, -17.5)
        /// and 1 gives (400, -35).
        /// </summary>
        public AnimatedTextureButton(Vector2 position, float appereancePositionOffset)
            : base(position)
        {
            AppereancePositionOffset = new Vector2(400, -35)*appereancePositionOffset;
            PixelPerfect = true;
        }

        public AnimatedTextureButton(Vector2 position, Vector2 appereancePositionOffset)
            : base(position)
        {
            AppereancePositionOffset = appereancePositionOffset;
            PixelPerfect = true;
        }

        public AnimatedTextureButton(Vector2 position, Vector2 size, float appereancePositionOffset)
            : base(position, size)
        {
            AppereancePositionOffset = new Vector2(400, -35)*appereancePositionOffset;
            PixelPerfect = true;
        }

        public AnimatedTextureButton(Vector2 position, Vector2 size, Vector2 appereancePositionOffset)
            : base(position, size)
        {
            AppereancePositionOffset = appereancePositionOffset;
            PixelPerfect = true;
        }

        public int Index { get; set; }

        public BlinkAnimator BlinkAnimator
        {
            get { return _blinkAnimator; }
            set { _blinkAnimator = value; }
        }

        /// <summary>
        /// Setting this before Build only stores the flag, because the blink animator does not
        /// exist yet. Build does not start the blink either, so blinking begins when the next
        /// themed animation ends while the button is visible and taking input.
        /// </summary>
        public bool Blink
        {
            get { return _blink; }
            set
            {
                _blink = value;
                if (_blinkAnimator != null)
                {
                    if (!Blink)
                    {
                        _blinkAnimator.Active = false;
                    }
                    else
                    {
                        _blinkAnimator.Activate();
                    }
                }
            }
        }

        public AnimationStyle SelectionAnimationStyle
        {
            get { return _selectionAnimationStyle; }
            set { _selectionAnimationStyle = value; }
        }

        public AnimationStyle AppereanceAnimationStyle
        {
            get { return _appereanceAnimationStyle; }
            set { _appereanceAnimationStyle = value; }
        }

        public AnimationStyle DisappereanceAnimationStyle
        {
            get { return _disappereanceAnimationStyle; }
            set { _disappereanceAnimationStyle = value; }
        }

        /// <summary>
        /// Passed to the theme with each style; a float given to a constructor is scaled as shown
        /// above.
        /// </summary>
        public Vector2 AppereancePositionOffset { get; set; }

        /// <summary>
        /// Setting it recolours the button at once; the animator's start handler also resets the
        /// colour to it.
        /// </summary>
        public Color DefaultColor
        {
            get { return _defaultColor; }
            set
            {
                _defaultColor = value;
                Color = _defaultColor;
            }
        }

        /// <summary>
        /// Setting it moves the button at once. Initialize fills it from the loaded Position, and
        /// it is handed to the theme with every style.
        /// </summary>
        public Vector2 DefaultPosition
        {
            get { return _defaultPosition; }
            set
            {
                _defaultPosition = value;
                Position = _defaultPosition;
            }
        }
        public SoundEffect SFX { get; set; }

        #region IXBuilder<XScene> Member

        /// <summary>
        /// Must run once before the button is used. It creates the shared animator and the blink
        /// animator and registers both with the scene. It then wires screen enabling to the appear
        /// animation, closing and disabling to the disappear animation, and taps to the selection
        /// animation.
        /// </summary>
        public virtual void Build(XScene scene)
        {
            Animator = new XMultiAnimator();
            AnimationListener = new XFrameControlAnimationListener(this);
            Animator.AddListener(AnimationListener);
            Animator.OnAnimationStarted += Animator_OnAnimationStarted;
            Animator.OnAnimationEnded += _animator_OnAnimationEnded;
            scene.Add((IXEntity) Animator);
            scene.OnScreenStartedEnabling += scene_OnScreenStartedEnabling;
            scene.OnScreenStartedClosing += scene_OnScreenStartedClosing;
            scene.OnScreenStartedDisabling += scene_OnScreenStartedDisabling;
            OnTapped += MenuText_OnButtonTaped;
            _blinkAnimator = new BlinkAnimator(this);
            _blinkAnimator.OnAnimationEnded += _blinkAnimator_OnAnimationEnded;
            scene.Add(_blinkAnimator);
        }

        #endregion

        /// <summary>
        /// Any themed animation stops the blink and restores the default colour, so the animation
        /// starts from the normal look rather than a mid-blink state.
        /// </summary>
        private void Animator_OnAnimationStarted(IXAnimator animator)
        {
            _blinkAnimator.Active = false;
            Color = DefaultColor;
        }

        /// <summary>
        /// Keeps the blink looping: each finished blink restarts while Blink is on and no themed
        /// animation is running.
        /// </summary>
        private void _blinkAnimator_OnAnimationEnded(IXAnimator animator)
        {
            if (!Animator.Active && Blink)
            {
                _blinkAnimator.Activate();
            }
        }

        /// <summary>
        /// Runs whenever a themed animation ends. If a selection was playing and OnSelected has
        /// subscribers, the event is raised; otherwise the blink resumes when the button is
        /// visible, blinking and taking input. The flag is cleared in every case, after any
        /// handlers have run.
        /// </summary>
        private void _animator_OnAnimationEnded(IXAnimator animator)
        {
            if (OnSelected != null && _isPlayingSelectingAnimation)
            {
                // Clearing first lets an OnSelected handler start a disappear animation; with
                // DisappearAfterSelection false, the flag stays set during the handler and such a
                // call is skipped.
                if (DisappearAfterSelection)
                    _isPlayingSelectingAnimation = false;
                OnSelected(this);
            }
            else if (Visible && Blink && InputActive) _blinkAnimator.Activate();
            _isPlayingSelectingAnimation = false;
        }

        private void MenuText_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            StartSelectionAnimation();
        }

        public event AnimatedTextureButtonSelected OnSelected;

        private void scene_OnScreenStartedDisabling(XGameScreen screen)
        {
            StartDisappearAnimation();
        }

        private void scene_OnScreenStartedClosing(XGameScreen screen)
        {
            StartDisappearAnimation();
        }

        private void scene_OnScreenStartedEnabling(XGameScreen screen)
        {
            StartAppearAnimation();
        }

        /// <summary>
        /// Does nothing when the button is hidden, when a selection is already playing, or when
        /// nothing listens to OnSelected, so a tap on a button without handlers plays neither sound
        /// nor animation.
        /// </summary>
        public void StartSelectionAnimation()
        {
            if ((!Visible || _isPlayingSelectingAnimation) || OnSelected == null) return;
            // The sound plays only when the volume is positive and the effect is set and not
            // disposed; it plays at that volume with no pitch or pan change.
            if ((Settings.GetSettings().AudioSettings.SFXVolume > 0) && (SFX != null) && (!SFX.IsDisposed))
            {
				 SFX.Play(Settings.GetSettings().AudioSettings.SFXVolume, 0, 0);
            }
            // The theme configures the shared animator first and the setup hook runs after it, so
            // a subclass override sees the theme's settings and may change them before activation.
            Game.Theme.SetAnimationStyle(Animator, AnimationListener, SelectionAnimationStyle,
                                         AppereancePositionOffset, DefaultColor, DefaultPosition);
            SetupSelectionAnimation();
            _isPlayingSelectingAnimation = true;
            Animator.Activate();
        }

        public void StartAppearAnimation()
        {
            // An appear request during a selection is ignored, so the selection can finish and
            // raise OnSelected.
            if (!Visible || _isPlayingSelectingAnimation) return;
            Game.Theme.SetAnimationStyle(Animator, AnimationListener, AppereanceAnimationStyle,
                                         AppereancePositionOffset, DefaultColor, DefaultPosition);
            SetupAppearAnimation();
            _isPlayingSelectingAnimation = false;
            Animator.Activate();
        }

        public void StartDisappearAnimation()
        {
            // Skipped when hidden, or during a selection when DisappearAfterSelection is false.
            // When it is true, this replaces the running selection and clears the flag, so
            // OnSelected is not raised for that selection.
            if (!Visible || (_isPlayingSelectingAnimation && !DisappearAfterSelection)) return;
            Game.Theme.SetAnimationStyle(Animator, AnimationListener, DisappereanceAnimationStyle,
                                         AppereancePositionOffset, DefaultColor, DefaultPosition);
            SetupDisappearAnimation();
            _isPlayingSelectingAnimation = false;
            Animator.Activate();
        }

        /// <summary>
        /// Empty hooks for subclasses; each runs after the theme style is applied and before the
        /// animator starts.
        /// </summary>
        protected virtual void SetupSelectionAnimation()
        {
        }

        protected virtual void SetupAppearAnimation()
        {
        }

        protected virtual void SetupDisappearAnimation()
        {
        }

        /// <summary>
        /// Records the loaded position as DefaultPosition, which is handed to the theme with every
        /// style, and falls back to the menu screen's sound when no SFX was set.
        /// </summary>
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            DefaultPosition = Position;
            if (SFX == null)
            {
                SFX = Screens.MenuBaseScreen.MenuSound01;
            }
        }

        /// <summary>
        /// Input is refused while any themed animation runs, so the button cannot be tapped again
        /// in the middle of a slide or a selection.
        /// </summary>
        public override bool HandleInput(XInputState input)
        {
            if (Animator.Active)
                return false;
            return base.HandleInput(input);
        }
        public override bool HandleInput(XInputState input, Vector2 offset)
        {
            if (Animator.Active)
                return false;
            return base.HandleInput(input, offset);
        }
    }

    /// <summary>
    /// Menu button preset to the quick selection style, with slide in and slide out for appearing
    /// and disappearing.
    /// </summary>
    public class MenuTextureItem : AnimatedTextureButton
    {
        public MenuTextureItem()
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuTextureItem(Vector2 position)
            : base(position)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuTextureItem(Vector2 position, Vector2 appereancePositionOffset)
            : base(position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuTextureItem(Vector2 position, Vector2 size, float appereancePositionOffset)
            : base(position, size, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuTextureItem(Vector2 position, Vector2 size, Vector2 appereancePositionOffset)
            : base(position, size, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuTextureItem(Vector2 position, float appereancePositionOffset)
            : base(position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }
    }

    /// <summary>
    /// Line-style menu button. Every constructor sets the same styles, a draw order of 1000, an
    /// input order of -10000, opaque white as the default colour, StopFurtherInputHandling and
    /// DisappearAfterSelection, so any change to these must be repeated in all six.
    /// </summary>
    public class MenuTextureLineItem : AnimatedTextureButton
    {
        public MenuTextureLineItem()
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuTextureLineItem(Vector2 position)
            : base(position)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuTextureLineItem(Vector2 position, float appereancePositionOffset)
            : base(position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuTextureLineItem(Vector2 position, Vector2 appereancePositionOffset)
            : base(position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuTextureLineItem(Vector2 position, Vector2 size, float appereancePositionOffset)
            : base(position, size, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuTextureLineItem(Vector2 position, Vector2 size, Vector2 appereancePositionOffset)
            : base(position, size, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }
    }

    /// <summary>
    /// Text button whose animator is restarted each time it ends while Blink is on, which repeats
    /// the animation; turning Blink off stops it.
    /// </summary>
    internal class BlinkText : XFrameTextButton, IXEntityFactory
    {
        protected XFrameControlAnimator BlinkAnimator;
        private bool _blink;

        public BlinkText(string text)
            : base(text)
        {
        }

        public BlinkText(string text, Vector2 position)
            : base(text, position)
        {
        }

        public bool Blink
        {
            get { return _blink; }
            set
            {
                _blink = value;
                if (BlinkAnimator != null)
                {
                    if (!Blink)
                    {
                        BlinkAnimator.Active = false;
                    }
                    else
                    {
                        BlinkAnimator.Activate();
                    }
                }
            }
        }

        #region IXEntityFactory Member

        /// <summary>
        /// Creates the animator and starts it right away if Blink was set before Build, since the
        /// Blink setter cannot reach an animator that does not exist yet.
        /// </summary>
        public void Build(XScene scene)
        {
            BlinkAnimator = new XFrameControlAnimator(this);
            BlinkAnimator.OnAnimationEnded += _blinkAnimator_OnAnimationEnded;
            scene.Add(BlinkAnimator);
            if (Blink)
            {
                BlinkAnimator.Activate();
            }
        }


        #endregion

        /// <summary>
        /// Restarts the animation for as long as Blink stays true.
        /// </summary>
        private void _blinkAnimator_OnAnimationEnded(IXAnimator animator)
        {
            if (Blink)
            {
                BlinkAnimator.Activate();
            }
        }
    }
}
