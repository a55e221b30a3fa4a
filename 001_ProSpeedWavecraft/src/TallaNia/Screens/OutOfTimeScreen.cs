/*
 * Popup scene shown when time runs out. It animates an "out of time" message and a "tap to
 * continue" prompt, and a Back press or any tap on the screen moves on to MainScreen. Both texts
 * grow in from transparent and zero scale over the screen's transition time; the main text also
 * swings from 5 to -5 degrees. A second animator on the main text blinks it only after that
 * entrance ends. Both entrance animators are activated when the screen starts enabling and
 * activated again with true when it starts closing.
 */
using System;
using Dalderel.Core;
using Dalderel.Animation;
using Dalderel.XFrame.Core;
using TallaNia.UI;
using Microsoft.Xna.Framework;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.Input;
using Microsoft.Xna.Framework.Input;

namespace TallaNia.Screens
{
    public class OutOfTimeScreen : XScene
    {
        private readonly XFrameText _text;
        /// <summary>
        /// Drives the entrance of _text over TransitionOnTime; its start and end events switch
        /// _timeBlinkAnimator off and on.
        /// </summary>
        private readonly BlinkAnimator _timeTextAnimator;
        /// <summary>
        /// Also bound to _text with default settings, and kept inactive while the entrance runs so
        /// the two animators do not drive the text at once.
        /// </summary>
        private readonly BlinkAnimator _timeBlinkAnimator;
        private readonly XFrameText _continueText;
        private readonly BlinkAnimator _continueTextAnimator;

        public OutOfTimeScreen()
            : base(ProSpeed_Wavecraft.Game.GameContent)
        {
            IsPopup = true;

            _text = new XFrameText(Strings.OUT_OF_TIME, new Microsoft.Xna.Framework.Vector2(400, 240));
            Add(_text, new XSpriteBatchTextLoadingParameters("UI/SmallFont"));

            _continueText = new XFrameText(Strings.TAP_TO_CONTINUE, new Microsoft.Xna.Framework.Vector2(400, 380));
            Add(_continueText, new XSpriteBatchTextLoadingParameters("UI/MiniFont"));


            this._timeTextAnimator = new BlinkAnimator(this._text);
            Add(this._timeTextAnimator);
            this._timeTextAnimator.StartRotation = MathHelper.ToRadians(5);
            this._timeTextAnimator.EndRotation = MathHelper.ToRadians(-5);
            this._timeTextAnimator.AnimateRotation = true;
            this._timeTextAnimator.StartColor = Color.Transparent;
            this._timeTextAnimator.EndColor = Color.White;
            this._timeTextAnimator.AnimateColor = true;
            this._timeTextAnimator.StartScale = 0;
            this._timeTextAnimator.EndScale = 1;
            this._timeTextAnimator.AnimateScale = true;
            // Exponent 2 shapes how animation progress is applied across the transition time; the
            // prompt's animator uses the same value.
            this._timeTextAnimator.AnimationPositionExponent = 2;
            this._timeTextAnimator.AnimationTime = this.TransitionOnTime;
            this._timeTextAnimator.OnAnimationEnded += _timeTextAnimator_OnAnimationEnded;
            this._timeTextAnimator.OnAnimationStarted += _timeTextAnimator_OnAnimationStarted;

            this._continueTextAnimator = new BlinkAnimator(this._continueText);
            Add(this._continueTextAnimator);
            this._continueTextAnimator.StartColor = Color.Transparent;
            this._continueTextAnimator.EndColor = Color.White;
            this._continueTextAnimator.AnimateColor = true;
            this._continueTextAnimator.StartScale = 0;
            this._continueTextAnimator.EndScale = 1;
            this._continueTextAnimator.AnimateScale = true;
            this._continueTextAnimator.AnimationPositionExponent = 2;
            this._continueTextAnimator.AnimationTime = this.TransitionOnTime;

            this._timeBlinkAnimator = new BlinkAnimator(this._text);
            Add(this._timeBlinkAnimator);

            this.OnScreenStartedEnabling += ResultScreen_OnScreenStartedEnabling;
            this.OnScreenStartedClosing += ResultScreen_OnScreenStartedClosing;


        }

        void _timeTextAnimator_OnAnimationStarted(IXAnimator animator)
        {
            this._timeBlinkAnimator.Active = false;
        }

        void _timeTextAnimator_OnAnimationEnded(IXAnimator animator)
        {
            this._timeBlinkAnimator.Active = true;
        }

        /// <summary>
        /// Handler names as they stand; both run the entrance animators, with true here when
        /// closing and with no argument when enabling.
        /// </summary>
        private void ResultScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            this._timeTextAnimator.Activate(true);
            this._continueTextAnimator.Activate(true);
        }

        private void ResultScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            this._timeTextAnimator.Activate();
            this._continueTextAnimator.Activate();
        }

        public override void HandleInput(XInputState input)
        {
            // A tap anywhere inside the viewport bounds counts, so the whole screen acts as the
            // continue button.
            if (input.IsNewButtonPress(Buttons.Back) || input.IsAreaTapped(Game.GraphicsDevice.Viewport.Bounds))
            {
                LoadingScreen.Load(Game, true, new InstanceParameters()
                {
                    Type = typeof(MainScreen)
                }
                    );
            }
        }
    }
}
