/*
 * Reads a human player's controls. Throttle, reverse and nitro come from the scene's touch
 * buttons, and steering comes from the device accelerometer's Y axis. The display name is the
 * signed-in user's login in upper case, made drawable with the default font.
 */
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;
using Dalderel;
using Dalderel.Core;
using Dalderel.Beta;
using Dalderel.Input;
using System;

namespace ProSpeed_Wavecraft.Elements.AI
{
    class HumanAccelerometerDriver : IDriver
    {
        public HumanAccelerometerDriver(GameScene gameScene)
        {
            GameScene = gameScene;
            // Any exception while reading the session or formatting the login sets the name to
            // UNKNOWN.
            try
            {
				Name =
					Tools.GetDrawableString (Game.PridavexClient.Session.User.Login.ToUpper (),
						XGame.DefaultFont);
            }
            catch (Exception)
            {
                Name = "UNKNOWN";
            }
        }

        public GameScene GameScene { get; private set; }

        public bool IsAccelerating()
        {
            return GameScene.AccelerateButton.IsTouched;
        }

        public bool IsReverseAccelerating()
        {
            // When the scene has no reverse button, this returns false instead of throwing.
            return GameScene.ReverseButton != null && GameScene.ReverseButton.IsTouched;
        }

        public bool IsUsingNitro()
        {
            return GameScene.NitroButton.IsTouched;
        }

        public float GetSteeringOffset()
        {
            // The value is not clamped, so a Y reading of 0.8 gives 1.2. In LandscapeLeft the sign
            // is inverted, so the result follows the screen orientation.
            var result = XAccelerometer.GetState().Acceleration.Y*1.5f;

            if (GameScene.Game.GraphicsDevice.PresentationParameters.DisplayOrientation == DisplayOrientation.LandscapeLeft)
            {
                result *= -1f;
            }

            return result;
        }

        public bool IsSteering()
        {
            return true;
        }

        public bool RaceOver { get; set; }

        public TimeSpan Time { get; set; }

        public int Lap { get; set; }

        public Boat Boat { get; set; }

        public void Initialize(GameScene game)
        {
        }

        public string Name { get; set; }
    }
}
