/*
 * A test scene that checks that an input absorber shields the controls beneath it. A scroll panel
 * holds 200 buttons with random colours, and each tap gives its button a new random colour. Two
 * translucent red bars, tilted by -5 degrees, are drawn above the buttons. An absorber over the
 * upper bar recolours that bar whenever it takes in input.
 */
using System;
using Dalderel.Core;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using Dalderel;
using Microsoft.Xna.Framework;
using Dalderel.XFrame.Controls.Interactive;

namespace ProSpeed_Wavecraft.Screens.test
{
    class InputAbsorberTest : XScene
    {
        /// <summary>
        /// The game this screen belongs to, under its own type.
        /// </summary>
        public new Game Game { get { return (Game)base.Game; } }

        private readonly XFrameTexture _overlay;
        private readonly XFrameInputAbsorber _inputAbsorber;
        private XFrameTexture _otherOverlay;

        public InputAbsorberTest(XContentManager contentManager)
            : base(contentManager)
        {
            var scrollViewer = new XFrameScrollPanel();
            Add(scrollViewer);

            // Buttons are placed every 50 units and are 45 tall, leaving 5-unit gaps; the last one
            // is centred at y 9950.
            for (int i = 0; i < 200; i++)
            {
                var button = new XFrameTextureButton(new Vector2(400, i * 50), new Vector2(800, 45))
                    {Color = Color.FromNonPremultiplied(Game.Random.Next(255), Game.Random.Next(255), Game.Random.Next(255), Game.Random.Next(255)), PixelPerfect = true};
                button.OnTapped += Button_OnTapped;
                scrollViewer.Add(button);
            }


            _overlay = new XFrameTexture(new Vector2(400, 455), new Vector2(850, 150))
                {Rotation = MathHelper.ToRadians(-5), Color = Color.Red*0.5f, PixelPerfect = true, DrawOderIndex = 100};
            Add(_overlay);

            // _overlay now holds this upper bar, and the absorber's handler recolours this one.
            _overlay = new XFrameTexture(new Vector2(400, 22), new Vector2(850, 150))
            { Rotation = MathHelper.ToRadians(-5), Color = Color.Red * 0.5f, PixelPerfect = true, DrawOderIndex = 100 };
            Add(_overlay);


            // The rectangle spans y from -53 to 97, so it is centred at 22 like the upper bar, and
            // it uses the bar's -5 degree rotation.
            _inputAbsorber = new XFrameInputAbsorber(new RotatedRectangle(new Rectangle(0, -53, 850, 150), _overlay.Rotation)) {InputUpdateOderIndex = -1000};
            Add(_inputAbsorber);
            _inputAbsorber.OnInputAbsorbed += InputAbsorber_OnInputAbsorbed;

            OnSceneInitialized += InputAbsorberTest_OnSceneInitialized;
        }

        void InputAbsorber_OnInputAbsorbed(XFrameInputAbsorber sender)
        {
            // Random.Next(255) gives 0 to 254 for each channel, and alpha is fixed at 128, so the
            // bar stays half transparent.
            _overlay.Color = Color.FromNonPremultiplied(Game.Random.Next(255), Game.Random.Next(255), Game.Random.Next(255), 128);
        }

        void InputAbsorberTest_OnSceneInitialized(XScene scene)
        {}

        void Overlay_OnTapped(IXFrameInteractiveControl sender)
        {
            sender.Color = Color.FromNonPremultiplied(Game.Random.Next(255), Game.Random.Next(255), Game.Random.Next(255), 128);
        }

        void Button_OnTapped(IXFrameInteractiveControl sender)
        {
            // Alpha is random as well, so a tapped button may turn almost invisible.
            sender.Color = Color.FromNonPremultiplied(Game.Random.Next(255), Game.Random.Next(255), Game.Random.Next(255), Game.Random.Next(255));
        }
    }
}
