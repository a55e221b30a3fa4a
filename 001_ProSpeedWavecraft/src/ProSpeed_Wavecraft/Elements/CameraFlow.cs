/*
 * Shows a blinking tap-to-start caption at (400, 240) and, while it updates, cycles the game
 * camera through random views of the player's boat. A millisecond countdown picks a new view each
 * time it reaches zero, and setting Active or calling SetTicks restarts that countdown. A tap
 * anywhere on the viewport, or a call to SimulateTap, raises OnTapped for listeners to act on.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft.UI;
using Dalderel.Animation;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Events;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;

namespace ProSpeed_Wavecraft.Elements
{
    class CameraFlow : XFrameText, IXInputHandler
    {
        private readonly BlinkAnimator _blinkAnimator;
        private int _ticks;

        public int InputUpdateOderIndex { get; set; }
        public bool InputActive { get; set; }
        public GestureType GesturesNeeded { get { return GestureType.Tap; } }

        public delegate void Tapped(CameraFlow flow);

        public event Tapped OnTapped;

        public CameraFlow() : base(Strings.TAP_TO_START, new Vector2(400, 240))
        {
            DrawOderIndex = 100000;
            Visible = true;
            InputActive = true;
            InputUpdateOderIndex = int.MinValue;
            Active = true;
            ForceUpdate = true;
            _blinkAnimator = new BlinkAnimator(this);
            // The animator is restarted each time it ends, which keeps the caption blinking for as
            // long as it lives.
            _blinkAnimator.OnAnimationEnded += BlinkAnimator_OnAnimationEnded;
        }

        public bool HandleInput(XInputState input)
        {
            // The tap area is the whole viewport, and the method returns true whether or not a tap
            // landed.
            if (input.IsAreaTapped(Scene.Game.GraphicsDevice.Viewport.Bounds))
                if (OnTapped != null)
                    OnTapped(this);

            return true;
        }

        public void SimulateTap()
        {
            if(OnTapped != null)
                OnTapped(this);
        }

        public new int UpdateOderIndex { get; set; }

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            Font = scene.Content.Load<SpriteFont>("ui//minifont");
            _blinkAnimator.Initialize(scene, loadingParameters);
        }

        public new void Update(GameTime gameTime)
        {
            // Worked example: after a switch the countdown is 3000. At 16 ms per frame it falls to
            // -8 after 188 frames, so the next Update picks another view.
            if (_ticks <= 0)
            {
                _ticks = 3000;
                ((GameScene)Scene).SetCameraView(((GameScene)Scene).Boat.Data.GenerateRandomCameraView());
            }
            _ticks -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;

            _blinkAnimator.Update(gameTime);
        }

        void BlinkAnimator_OnAnimationEnded(IXAnimator animator)
        {
            _blinkAnimator.Activate();
        }

        /// <summary>
        /// Setting Active, including the set to true in the constructor, zeroes the countdown, so
        /// the next Update switches the view at once.
        /// </summary>
        public bool Active { get { return _active; } set { _active = value; _ticks = 0; } }
        public bool ForceUpdate { get; set; }

        private bool _active = true;

        public void SetTicks(int ticks)
        {
            _ticks = ticks;
        }
    }
}
