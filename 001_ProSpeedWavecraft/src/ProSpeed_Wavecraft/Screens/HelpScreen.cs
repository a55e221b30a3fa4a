/*
 * Shows a help picture behind a dimmer and lays out the in-game buttons, gauges, timer label and
 * virtual thumbstick over it, so each control can be shown in place. The constructor creates each
 * element, registers it with its texture or font loading parameters, and then wires the screen
 * lifecycle events. Those handlers only set Active. The Active-changed handler then plays appear
 * or disappear animations on the buttons and the label. HandleInput closes the scene on a new Back
 * press, and Update drives the nitro gauge colour and the velocity needle from one shared sine
 * value every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.Core;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace ProSpeed_Wavecraft.Screens
{
    #region Game Screen
    /// <summary>
    /// This screen shows the help picture on top of the in-game controls
    /// and animates the gauges to demonstrate them.
    /// </summary>
    public class HelpScreen : XScene
    {
        #region Fields
        /// <summary>
        /// These are the two ends of the nitro colour blend in Update: black at 75% opacity when
        /// empty and orange-red when full.
        /// </summary>
        private readonly Color nitroColorEmpty = Color.Black * 0.75f;
        private readonly Color nitroColorFull = Color.OrangeRed;        
        /// <summary>
        /// The needle sweeps 270 degrees in total, from -135 degrees when the gauge value is 0 to
        /// +135 degrees when it is 1, both stored in radians.
        /// </summary>
        private readonly float GaugeNeedleMaxRotation = MathHelper.ToRadians(135);
        private readonly float GaugeNeedleMinRotation = MathHelper.ToRadians(-135);
        #endregion

        #region Controls and Other Screen Elements
        /// <summary>
        /// The virtual thumbsticks use to control the racecar.
        /// </summary>
        public XFrameVirtualThumbsticksControl VirtualThumbsticks;

        public XFrameTexture Wallpaper;
        public GameImageButton AccelerateButton { get; private set; }
        public GameImageButton NitroButton { get; private set; }
        public GameImageButton ResetButton { get; private set; }
        public GameImageButton ViewButton { get; private set; }
        public GameImageButton PauseButton { get; private set; }

        public GameImageButton VelocityGaugeButton { get; private set; }
        public GameImageButton VelocityGaugeNeedleButton { get; private set; }
        public XFrameTexture NitroGauge { get; set; }
       
        public GameLabel TimeText { get; set; }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public HelpScreen(XContentManager content)
            : base(content)
        {

            // A DrawOderIndex of -10 is lower than every other index set in this scene.
            Wallpaper = new XFrameTexture(new Rectangle(400, 240, 800, 480))
            {
                DrawOderIndex = -10
            };
            Add(Wallpaper, new XTextureLoadingParameters("help"));
            Add(new XDimmer());           


            NitroGauge = new XFrameTexture(new Vector2(400, 40), new Vector2(800, 80))
            {
                Color = nitroColorEmpty,
                DrawOderIndex = -1
            };
            Add(NitroGauge, new XTextureLoadingParameters(@"UI//nitrogauge"));

            
            // Each button's alpha is 255 times the UI transparency setting, truncated to an int.
            // For example, a transparency of 0.5 gives 127.5, which becomes 127.
            AccelerateButton = new GameImageButton(new Vector2(740, 420), new Vector2(800, 480))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(AccelerateButton, new XTextureLoadingParameters(@"UI//forward"));

            NitroButton = new GameImageButton(new Vector2(740, 322), new Vector2(800, 322))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(NitroButton, new XTextureLoadingParameters(@"UI//nitro"));

            ViewButton = new GameImageButton(new Vector2(120, 40), new Vector2(120, 0))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(ViewButton, new XTextureLoadingParameters(@"UI//camera"));

            PauseButton = new GameImageButton(new Vector2(40, 40), new Vector2(40, 0))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(PauseButton, new XTextureLoadingParameters(@"UI//pause"));
                       
            ResetButton = new GameImageButton(new Vector2(760, 40), new Vector2(760,0))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(ResetButton, new XTextureLoadingParameters(@"UI//reset"));
                      
            // InputActive is false, so the gauge base only displays and does not react to touches.
            VelocityGaugeButton = new GameImageButton(new Vector2(680, 40), new Vector2(680, 0))
            {
                InputActive = false,
                DrawOderIndex = 100,
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(VelocityGaugeButton, new XTextureLoadingParameters(@"UI//gauge_base"));

            // The needle shares the gauge base's position. Its DrawOderIndex of 1000 is above the
            // base's 100, so the two stack as one gauge, and Update sets the needle's rotation
            // each frame.
            VelocityGaugeNeedleButton = new GameImageButton(
                    new Vector2(680, 40),
                    new Vector2(680, 0))
            {
                InputActive = false,
                DrawOderIndex = 1000,
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency))
            };
            Add(VelocityGaugeNeedleButton, new XTextureLoadingParameters(@"UI//gauge_needle"));

            // The time text is a fixed sample string. Multiplying White by 0.5 halves every
            // channel, including alpha.
            TimeText = new GameLabel("01:32 1/2", new Vector2(10, 100), new Vector2(0, 100))
            {
                Color = Color.White * 0.5f,
                Alignment = XFrameAlignment.Left,
            };
            Add(TimeText, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            // Only the left thumbstick is enabled. Its area spans x 0 to 400 and y 80 to 480,
            // which leaves the top band free, where the pause and view buttons sit at y 40.
            VirtualThumbsticks = new XFrameVirtualThumbsticksControl
            {
                RightThumbstickActive = false,
                LeftThumbstickArea = new Rectangle(0, 80, 400, 400),
                InputUpdateOderIndex = 1000
            };
            Add(VirtualThumbsticks, new XTextureLoadingParameters(
                @"UI//RightThumbstick", @"UI//LeftThumbstick", @"UI//ThumbstickCenter"));

            // The "started" enabling, disabling, covering and closing events set Active to false.
            // Started uncovering, finished uncovering and finished enabling set it back to true.
            // The controls therefore hide during most transitions and reappear once they complete
            // or when uncovering begins.
            OnScreenFinishedEnabling += new ScreenFinishedEnabling(GameScene_OnScreenFinishedEnabling);
            OnScreenFinishedUncovering += new ScreenFinishedUncovering(GameScene_OnScreenFinishedUncovering);
            OnScreenStartedClosing += new ScreenStartedClosing(GameScene_OnScreenStartedClosing);
            OnScreenStartedCovering += new ScreenStartedCovering(GameScene_OnScreenStartedCovering);
            OnScreenStartedDisabling += new ScreenStartedDisabling(GameScene_OnScreenStartedDisabling);
            OnScreenStartedEnabling += new ScreenStartedEnabling(GameScene_OnScreenStartedEnabling);
            OnScreenStartedUncovering += new ScreenStartedUncovering(GameScene_OnScreenStartedUncovering);
            OnSceneActiveStateChanged += new SceneActiveStateChanged(GameScene_OnSceneActiveStateChanged);
            OnSceneInitialized += new SceneInitialized(HelpScreen_OnSceneInitialized);
        }

        /// <summary>
        /// When the scene is initialized, the ad is placed at (160, 0) through the host game's
        /// SetAdPosition.
        /// </summary>
        void HelpScreen_OnSceneInitialized(XScene scene)
        {
            (scene.Game as Game).SetAdPosition(160,0);
        }


        /// <summary>
        /// Active is set to true as soon as uncovering begins, so the appear animations run during
        /// the uncover transition rather than after it.
        /// </summary>
        void GameScene_OnScreenStartedUncovering(XGameScreen screen)
        {
            Active = true;
        }


        /// <summary>
        /// Enabling starts with Active false. It only becomes true in the finished-enabling
        /// handler, so the controls appear after the enable transition ends.
        /// </summary>
        void GameScene_OnScreenStartedEnabling(XGameScreen screen)
        {
            Active = false;
        }

        void GameScene_OnScreenStartedDisabling(XGameScreen screen)
        {
            Active = false;
        }

        void GameScene_OnScreenStartedCovering(XGameScreen screen)
        {
            Active = false;
        }

        void GameScene_OnScreenStartedClosing(XGameScreen screen)
        {
            Active = false;
        }

        void GameScene_OnScreenFinishedUncovering(XGameScreen screen)
        {
            Active = true;
        }

        void GameScene_OnScreenFinishedEnabling(XGameScreen screen)
        {
            Active = true;
        }

        /// <summary>
        /// This runs on each change of Active. Only the buttons and the time label animate. The
        /// wallpaper, the nitro gauge and the thumbsticks are not touched here.
        /// </summary>
        void GameScene_OnSceneActiveStateChanged(XScene s)
        {            
            if (Active)
            {
                PauseButton.StartAppearAnimation();
                ViewButton.StartAppearAnimation();
                VelocityGaugeButton.StartAppearAnimation();
                VelocityGaugeNeedleButton.StartAppearAnimation();
                ResetButton.StartAppearAnimation();
                AccelerateButton.StartAppearAnimation();
                TimeText.StartAppearAnimation();
                NitroButton.StartAppearAnimation();
            }
            else
            {
                PauseButton.StartDisappearAnimation();
                ViewButton.StartDisappearAnimation();
                VelocityGaugeButton.StartDisappearAnimation();
                VelocityGaugeNeedleButton.StartDisappearAnimation();
                ResetButton.StartDisappearAnimation();
                AccelerateButton.StartDisappearAnimation();
                NitroButton.StartDisappearAnimation();
                TimeText.StartDisappearAnimation();
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Handle user input.
        /// </summary>
        public override void HandleInput(XInputState input)
        {
            #region Handling buttons

            // A new press of Back closes this scene. IsNewButtonPress is used instead of a held
            // check so that one press closes it only once.
            if (input.IsNewButtonPress(Buttons.Back))
            {
                Close();
            }

            #endregion

            // The base handler still runs after Close, so the added controls, including the
            // thumbstick, get this frame's input.
            base.HandleInput(input);
        }
        #endregion

        #region Update
        /// <summary>
        /// Animates the nitro gauge and the velocity needle.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The absolute value of sin(t) stays between 0 and 1 and repeats every pi seconds. For
            // example, at t = 0.5236 s it is 0.5, and at t = pi/2 s it is 1.
            float gaugeLerp =(float)System.Math.Abs(System.Math.Sin(gameTime.TotalGameTime.TotalSeconds));
            // At a gauge value of 0.5, the nitro colour lies halfway between the empty and full
            // colours.
            NitroGauge.Color = Color.Lerp(nitroColorEmpty, nitroColorFull, gaugeLerp);
            // This is a linear blend between the two limits. At 0.5 it gives -135 × 0.5 + 135 ×
            // 0.5 = 0 degrees, and at 1 it gives the full +135 degrees.
            VelocityGaugeNeedleButton.Rotation = GaugeNeedleMinRotation * (1 - gaugeLerp) + GaugeNeedleMaxRotation * gaugeLerp;
            // The base update runs after the new colour and rotation are set, so the elements use
            // this frame's values.
            base.Update(gameTime);
        }

        #endregion
    }
#endregion
}
