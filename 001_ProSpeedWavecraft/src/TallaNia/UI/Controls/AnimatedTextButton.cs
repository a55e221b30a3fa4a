/*
 * Text button whose appearance, disappearance and selection are played as themed animations, with
 * OnSelected raised only once the selection animation has ended. Build must run before anything
 * else: it creates the shared Animator and a BlinkAnimator, adds both to the scene, and wires
 * screen enabling to the appear animation, screen disabling and closing to the disappear
 * animation, and taps to the selection animation. Each Start method has Game.Theme configure the
 * one Animator for a style, calls a virtual Setup hook, and activates it. The
 * _isPlayingSelectingAnimation flag orders these, and input is refused while the Animator runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using TallaNia.Screens;
using TallaNia.UI.Theme;
using Dalderel.Animation;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;

namespace TallaNia.UI.Controls
{
    public class AnimatedTextButton : XFrameTextButton, IXEntityFactory
    {
        /// <summary>
        /// Passed to Game.Theme together with the Animator on every Start call; Build creates it
        /// and registers it on the Animator.
        /// </summary>
        protected XFrameControlAnimationListener AnimationListener;

        /// <summary>
        /// One animator reused for all three animation kinds, so starting one replaces whatever the
        /// theme configured before; its Active flag also gates blinking and input.
        /// </summary>
        protected XMultiAnimator Animator;

        private AnimationStyle _appereanceAnimationStyle = AnimationStyle.SlideIn;

        /// <summary>
        /// Requested blink state, kept even before Build creates the blink animator; the end
        /// handlers read it to restart blinking.
        /// </summary>
        private bool _blink;

        private BlinkAnimator _blinkAnimator;

        /// <summary>
        /// Rest position handed to the theme on every Start call; Initialize copies the current
        /// Position into it.
        /// </summary>
        private Vector2 _defaultPosition;

        private Color _defaultColor = Color.White;

        private AnimationStyle _disappereanceAnimationStyle = AnimationStyle.SlideOut;

        /// <summary>
        /// True from the start of a selection animation until the Animator's end handler runs;
        /// while set, a second tap and the appear animation are refused.
        /// </summary>
        private bool _isPlayingSelectingAnimation;

        private AnimationStyle _selectionAnimationStyle = AnimationStyle.FlyAwaySelectWithRotation;

        /// <summary>
        /// When true, the flag above is cleared before OnSelected is raised and a disappear request
        /// may interrupt a running selection; when false, both stay blocked until the selection
        /// ends.
        /// </summary>
        private bool _disappearAfterSelection = true;

        /// <summary>
        ///     Gets or sets the disappear after selection.
        /// </summary>
        /// <value>
        ///     The button is set invisible after playing the selection animation.
        /// </value>
        public bool DisappearAfterSelection
        {
            get { return _disappearAfterSelection; }
            set { _disappearAfterSelection = value; }
        }

        public AnimatedTextButton(string text)
            : base(text)
        {
            AppereancePositionOffset = Vector2.Zero;
        }

        public AnimatedTextButton(string text, Vector2 position)
            : base(text, position)
        {
            AppereancePositionOffset = Vector2.Zero;
        }

        /// <summary>
        /// Scales the fixed vector (400, -35) by the factor: 0.5 gives (200, -17.5) and -1 gives
        /// (-400, 35).
        /// </summary>
        public AnimatedTextButton(string text, float appereancePositionOffset)
            : base(text)
        {
            AppereancePositionOffset = new Vector2(400, -35) * appereancePositionOffset;
        }

        public AnimatedTextButton(string text, Vector2 position, float appereancePositionOffset)
            : base(text, position)
        {
            AppereancePositionOffset = new Vector2(400, -35) * appereancePositionOffset;
        }

        public AnimatedTextButton(string text, Vector2 position, Vector2 appereancePositionOffset)
            : base(text, position)
        {
            AppereancePositionOffset = appereancePositionOffset;
        }

        public int Index { get; set; }

        public BlinkAnimator BlinkAnimator
        {
            get { return _blinkAnimator; }
            set { _blinkAnimator = value; }
        }

        /// <summary>
        /// Setting true starts the blink animator at once and false stops it; before Build there is
        /// no blink animator, so only the flag is stored and the end handlers start blinking later.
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

        public Vector2 AppereancePositionOffset { get; set; }

        /// <summary>
        /// Also assigns Color, and is the color restored whenever the main Animator starts.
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
        /// Also moves the control there at once.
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

        /// <summary>
        /// Raised from the end of the selection animation rather than on tap; with no subscriber,
        /// StartSelectionAnimation does nothing.
        /// </summary>
        public event AnimatedTextButtonSelected OnSelected;

        /// <summary>
        /// Both animators are added to the scene, which then drives them.
        /// </summary>
        public virtual void Build(XScene scene)
        {
            Animator = new XMultiAnimator();
            AnimationListener = new XFrameControlAnimationListener(this);
            Animator.AddListener(AnimationListener);
            Animator.OnAnimationStarted += Animator_OnAnimationStarted;
            Animator.OnAnimationEnded += _animator_OnAnimationEnded;
            scene.Add(Animator);

            // Screen transitions drive the animations: enabling plays the appear style, while
            // disabling and closing both play the disappear style.
            scene.OnScreenStartedEnabling += scene_OnScreenStartedEnabling;
            scene.OnScreenStartedClosing += scene_OnScreenStartedClosing;
            scene.OnScreenStartedDisabling += scene_OnScreenStartedDisabling;

            OnTapped += MenuText_OnButtonTaped;

            _blinkAnimator = new BlinkAnimator(this);
            _blinkAnimator.OnAnimationEnded += _blinkAnimator_OnAnimationEnded;
            scene.Add(_blinkAnimator);
        }

        /// <summary>
        /// Stops blinking and resets Color so a theme animation never starts from a mid-blink
        /// color.
        /// </summary>
        private void Animator_OnAnimationStarted(IXAnimator animator)
        {
            _blinkAnimator.Active = false;
            Color = DefaultColor;
        }

        /// <summary>
        /// Loops blinking while Blink is set, but only while the main Animator is idle; otherwise
        /// the Animator's end handler restarts it.
        /// </summary>
        private void _blinkAnimator_OnAnimationEnded(IXAnimator animator)
        {
            if (!Animator.Active && Blink)
            {
                _blinkAnimator.Activate();
            }
        }

        /// <summary>
        /// A finished selection with a subscriber raises OnSelected; otherwise blinking resumes if
        /// the button is visible, input-active and set to blink. The flag is cleared in every case,
        /// but before the event only when DisappearAfterSelection is true, so only then can the
        /// handler start the appear or selection animation again; with it false the handler cannot
        /// start any of the three.
        /// </summary>
        private void _animator_OnAnimationEnded(IXAnimator animator)
        {
            if (OnSelected != null && _isPlayingSelectingAnimation)
            {
                if (DisappearAfterSelection)
                {
                    _isPlayingSelectingAnimation = false;
                }
                OnSelected(this);
            }
            else if (Visible && Blink && InputActive)
            {
                _blinkAnimator.Activate();
            }
            _isPlayingSelectingAnimation = false;
        }

        private void MenuText_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            StartSelectionAnimation();
        }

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
        /// Refused while hidden, while a selection already runs, or when nobody subscribes to
        /// OnSelected.
        /// </summary>
        public void StartSelectionAnimation()
        {
            if (!Visible || _isPlayingSelectingAnimation || OnSelected == null)
            {
                return;
            }
            // Plays the sound at the configured SFX volume with pitch and pan 0, skipped at zero
            // volume or when the sound is missing or disposed.
            if (Settings.GetSettings().AudioSettings.SFXVolume > 0 && SFX != null && !SFX.IsDisposed)
            {
                SFX.Play(Settings.GetSettings().AudioSettings.SFXVolume, 0, 0);
            }
            // The theme configures the shared Animator for the selection style from the offset,
            // default color and default position; the Setup hook runs afterwards, so an override
            // can adjust that configuration before activation.
            Game.Theme.SetAnimationStyle(Animator, AnimationListener, SelectionAnimationStyle, AppereancePositionOffset,
                                         DefaultColor, DefaultPosition);
            SetupSelectionAnimation();
            // Set before activation so that, until the end handler clears it, repeated taps and
            // appear requests are ignored and the end handler knows to raise OnSelected.
            _isPlayingSelectingAnimation = true;
            Animator.Activate();
        }

        /// <summary>
        /// Refused while hidden or during a selection animation, so a screen enabling mid-selection
        /// cannot cut it off.
        /// </summary>
        public void StartAppearAnimation()
        {
            if (!Visible || _isPlayingSelectingAnimation)
            {
                return;
            }
            Game.Theme.SetAnimationStyle(Animator, AnimationListener, AppereanceAnimationStyle, AppereancePositionOffset,
                                         DefaultColor, DefaultPosition);
            SetupAppearAnimation();
            _isPlayingSelectingAnimation = false;
            Animator.Activate();
        }

        /// <summary>
        /// Runs during a selection only when DisappearAfterSelection is true; it then replaces the
        /// selection and clears the flag, so OnSelected is not raised when this animation ends.
        /// </summary>
        public void StartDisappearAnimation()
        {
            if (!Visible || (_isPlayingSelectingAnimation && !DisappearAfterSelection))
            {
                return;
            }
            Game.Theme.SetAnimationStyle(Animator, AnimationListener, DisappereanceAnimationStyle,
                                         AppereancePositionOffset, DefaultColor, DefaultPosition);
            SetupDisappearAnimation();
            _isPlayingSelectingAnimation = false;
            Animator.Activate();
        }

        /// <summary>
        /// Hooks for subclasses, empty here; each is called after the theme has configured Animator
        /// and before it is activated.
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
        /// Captures the position after base initialization as DefaultPosition, and falls back to
        /// MenuBaseScreen.MenuSound01 when no SFX was assigned.
        /// </summary>
        public override void Initialize(XScene scene,
                                        System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters>
                                            loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            DefaultPosition = Position;
            if (SFX == null)
            {
                SFX = MenuBaseScreen.MenuSound01;
            }
        }

        /// <summary>
        ///     Determines whether the control should react to the given input
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override bool HandleInput(XInputState input)
        {
            // Ignores input while any appear, disappear or selection animation runs, so a second
            // tap cannot land mid-animation; needs Build to have created the Animator.
            if (Animator.Active)
            {
                return false;
            }
            return base.HandleInput(input);
        }

        /// <summary>
        ///     Determines whether the control should react to the given input with a given offset for drawing position linked
        ///     controls
        /// </summary>
        /// <param name="input"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override bool HandleInput(XInputState input, Vector2 offset)
        {
            // Same animation gate as the overload above, for controls drawn with an offset.
            if (Animator.Active)
            {
                return false;
            }
            return base.HandleInput(input, offset);
        }
    }
}
