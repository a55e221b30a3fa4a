/*
 * Sets up a test scene that renders dynamic water for the first track under a target camera, with
 * two translucent sliders on screen. After the scene initializes, the camera is aimed across the
 * water and the ad is moved to x 800.
 */
using Dalderel.Core;
using Dalderel.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.XFrame.Core;
using Microsoft.Xna.Framework.Input;
using Dalderel.Input;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.Entities.ScreenSpace;
using Microsoft.Xna.Framework.Audio;
using Dalderel.XFrame.Controls;
using Dalderel.ScreenManagement;
using Dalderel.LoadingParameters;

namespace TallaNia.Screens.test
{
    public class DynamicWaterTest : XScene
    {
        /// <summary>
        /// Created as a field, so it exists before the constructor adds it with its loading
        /// parameters.
        /// </summary>
        private ProSpeed_Wavecraft.Elements.DynamicWaterRenderer DynamicWaterRenderer = new ProSpeed_Wavecraft.Elements.DynamicWaterRenderer(50);


        public DynamicWaterTest(XContentManager contentManager)
            : base(contentManager)
        {
            // The camera must be an XTargetCamera because the initialization handler casts it to
            // set its position and target.
            Camera = new XTargetCamera();

            Add(Camera);

            // Uses the first entry of Constants.GetAllTracks, so at least one track must exist;
            // the sun points straight up.
            Add(DynamicWaterRenderer, new ProSpeed_Wavecraft.Elements.DynamicWaterRendererLoadingParameters { TrackData = Constants.GetAllTracks()[0], SunPosition = Vector3.Up });

            OnSceneInitialized += new SceneInitialized(DynamicWaterTest_OnSceneInitialized);

            // Both sliders start at the middle, unfilled and drawn at 25% white, at y 100 and y
            // 150.
            XFrameSlider test = new XFrameSlider(new Vector2(400, 100)) { SliderPosition = 0.5f, Fill = false, Color = Color.White * 0.25f };

            test.OnSliderPositionChanged += new XFrameProgressIndicator.XFrameSpriteBatchSliderPositionChanged(slider1_OnSliderPositionChanged);

            Add(test, new XTextureLoadingParameters("UI//scroller", "UI//toggle", "UI//ListItem"));

            XFrameSlider test2 = new XFrameSlider(new Vector2(400, 150)) { SliderPosition = 0.5f, Fill = false, Color = Color.White * 0.25f };

            test2.OnSliderPositionChanged += new XFrameProgressIndicator.XFrameSpriteBatchSliderPositionChanged(slider2_OnSliderPositionChanged);

            Add(test2, new XTextureLoadingParameters("UI//scroller", "UI//toggle", "UI//ListItem"));
        }

        void slider3_OnSliderPositionChanged(XFrameProgressIndicator sender)
        {
        }

        void slider2_OnSliderPositionChanged(XFrameProgressIndicator sender)
        {
        }

        void slider1_OnSliderPositionChanged(XFrameProgressIndicator sender)
        {
        }

        /// <summary>
        /// Looks from (-10, 5, 10) toward (50, 0, -50), a diagonal view across the water.
        /// </summary>
        void DynamicWaterTest_OnSceneInitialized(XScene scene)
        {
            (Camera as XTargetCamera).Position = new Vector3(-10, 5, 10);
            (Camera as XTargetCamera).Target = new Vector3(50, 0, -50);

            (((XGameScreen)scene).Game as Game).SetAdPosition(800, 0);
        }

        public override void HandleInput(XInputState input)
        {
            // Close is requested, and base input handling still runs in the same call.
            if (input.IsNewButtonPress(Buttons.Back))
            {
                this.Close();
            }

            base.HandleInput(input);

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            this.Game.SpriteBatch.Begin();


            this.Game.SpriteBatch.End();
        }
    }
}
