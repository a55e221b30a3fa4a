#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Dalderel.Core;
using Dalderel.LoadingParameters;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Input;
using Dalderel.XFrame.Core;
using Dalderel.ScreenManagement;
using Dalderel.Animation;
using Dalderel.Animation.Listeners;
using TallaNia.UI;
#endregion

namespace TallaNia.Screens
{
    /// <summary>
    /// This screen will be shown after the benchmark has finished.
    /// </summary>
    public class BenchmarkResultScreen : XScene
    {
        /// <summary>
        /// The game this screen belongs to, under its own type.
        /// </summary>
        public new Game Game { get { return (Game)base.Game; } }

        private readonly XFrameText _timeText;
        private readonly XFrameText _continueText;
        private readonly BlinkAnimator _continueTextAnimator;
        
        /// <summary>
        /// Constructs the class.
        /// </summary>
        /// <param name="minFPS">The lowest measured frame rate.</param>
        /// <param name="maxFPS">The highest measured frame rate.</param>
        /// <param name="averageFPS">The average frame rate.</param>
        /// <param name="samples">The number of measured frames.</param>
        public BenchmarkResultScreen(double minFPS, double maxFPS, uint averageFPS, uint samples)
            : base(Game.GameContent)
        {
            //We want to be a popup dialogue, so we override that behaviour just here.
            base.IsPopup=true;


            _timeText = new XFrameText(
                "min:" + (int)minFPS + " FPS" + "\n" +
                "max: " + (int)maxFPS + " FPS" + "\n" +
                "average: " + (int)averageFPS + " FPS" + "\n" +
                samples + " frames",
                new Vector2(400, 240)
            );
            Add(_timeText, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));


            _continueText = new XFrameText(
                Strings.TAP_TO_CONTINUE,
                new Vector2(400, 380)
            );
            Add(_continueText, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));

            _continueTextAnimator = new BlinkAnimator(_continueText);
            this.Add(_continueTextAnimator);
            _continueTextAnimator.StartColor = Color.Transparent;
            _continueTextAnimator.EndColor = Color.White;
            _continueTextAnimator.AnimateColor = true;
            _continueTextAnimator.StartScale = 0f;
            _continueTextAnimator.EndScale = 1f;
            _continueTextAnimator.AnimateScale = true;
            _continueTextAnimator.AnimationPositionExponent = 2;
            _continueTextAnimator.AnimationTime = TransitionOnTime;

            OnScreenStartedEnabling += new ScreenStartedEnabling(BenchmarkResultScreen_OnScreenStartedEnabling);
            OnScreenStartedClosing += new ScreenStartedClosing(BenchmarkResultScreen_OnScreenStartedClosing);
        }

        void BenchmarkResultScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            _continueTextAnimator.Activate(true);
        }
        void BenchmarkResultScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            _continueTextAnimator.Activate();
        }
        
        /// <summary>
        /// Handle user input.
        /// </summary>
        public override void HandleInput(XInputState input)
        {
            if (input.IsNewButtonPress(Buttons.Back) ||
                input.IsAreaTapped(Game.GraphicsDevice.Viewport.Bounds))
            {
                LoadingScreen.Load(Game, true, new InstanceParameters() { Type = typeof(MainScreen), Parameters = new object[] { } });
            }
        }
    }
}
