/*
 * Covers the whole viewport with a tinted rectangle whose opacity follows the owning scene's
 * screen transitions. Initialize subscribes to ten started and finished transition events. Every
 * started event, along with finished disabling, covering and closing, shows the dimmer, while
 * finished enabling or uncovering hides it. Draw stretches the game's 1x1 blank texture over the
 * viewport in its own SpriteBatch pass.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;

namespace Dalderel.Entities.ScreenSpace
{
    public class XDimmer : IXDrawable, IXEntity
    {
        #region Fields

        /// <summary>
        /// Starts close to Int32.MaxValue; what that means depends on how the scene orders
        /// drawables by this value.
        /// </summary>
        private int _drawOrderIndex = Int32.MaxValue - 50;
        private bool _visible = false;
        private Color _color = Color.Black;

        #endregion

        #region IXDrawable Members

        public int DrawOderIndex
        {
            get
            {
                return _drawOrderIndex;
            }
            set
            {
                _drawOrderIndex = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// Opacity is 1 - TransitionAlpha: with TransitionAlpha 0.25 and the default black, the
        /// overlay is drawn at 0.75 strength, and at 1 it vanishes. Begin and End are called here,
        /// so Draw must not run inside another open SpriteBatch pass.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            this.Scene.Game.SpriteBatch.Begin();
            this.Scene.Game.SpriteBatch.Draw(this.Scene.Game.BlankTexture, Scene.Game.GraphicsDevice.Viewport.Bounds, this.Color * (1.0f - this.Scene.TransitionAlpha));
            this.Scene.Game.SpriteBatch.End();
        }

        #endregion

        #region IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }

        /// <summary>
        /// Only subscribes to events: loadingParameters is not read, and Draw relies on the Scene
        /// property having been set elsewhere.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            scene.OnScreenFinishedClosing       += scene_OnScreenFinishedClosing;
            scene.OnScreenFinishedCovering      += scene_OnScreenFinishedCovering;

            scene.OnScreenFinishedDisabling     += scene_OnScreenFinishedDisabling;
            scene.OnScreenFinishedEnabling      += scene_OnScreenFinishedEnabling;
            scene.OnScreenFinishedUncovering    += scene_OnScreenFinishedUncovering;
            
            scene.OnScreenStartedClosing        += scene_OnScreenStartedClosing;
            scene.OnScreenStartedCovering       += scene_OnScreenStartedCovering;
            scene.OnScreenStartedDisabling      += scene_OnScreenStartedDisabling;
            scene.OnScreenStartedEnabling       += scene_OnScreenStartedEnabling;
            scene.OnScreenStartedUncovering     += scene_OnScreenStartedUncovering;
        }

        void scene_OnScreenStartedUncovering(XGameScreen screen)
        {
            this.Visible = true;
        }

        void scene_OnScreenStartedEnabling(XGameScreen screen)
        {
            this.Visible = true;
        }

        void scene_OnScreenStartedDisabling(XGameScreen screen)
        {
            this.Visible = true;
        }

        void scene_OnScreenStartedCovering(XGameScreen screen)
        {
            this.Visible = true;
        }

        void scene_OnScreenStartedClosing(XGameScreen screen)
        {
            this.Visible = true;
        }

        /// <summary>
        /// Only the two transitions that end with the screen fully shown hide the dimmer.
        /// </summary>
        void scene_OnScreenFinishedUncovering(XGameScreen screen)
        {
            this.Visible = false;
        }

        void scene_OnScreenFinishedEnabling(XGameScreen screen)
        {
            this.Visible = false;
        }

        void scene_OnScreenFinishedDisabling(XGameScreen screen)
        {
            this.Visible = true;
        }

        void scene_OnScreenFinishedCovering(XGameScreen screen)
        {
            this.Visible = true;
        }

        void scene_OnScreenFinishedClosing(XGameScreen screen)
        {
            this.Visible = true;
        }

        public void Unload()
        {
        }

        #endregion

        #region Properties

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        #endregion

    }
}
