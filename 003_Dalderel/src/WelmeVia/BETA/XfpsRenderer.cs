/*
 * Draws a frame-rate readout in half-opacity white, computed each frame from the last frame's
 * elapsed time. The constructor places it at (20, 20) with draw order 1000, but Initialize moves
 * it near the bottom-right corner of the viewport. Scene must be set through Initialize before
 * Draw runs, since Draw reads the game's sprite batch and font from it.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace WelmeVia.BETA
{
    public class XfpsRenderer : IXDrawable
    {
        private bool _visible = true;
        private bool _active = true;

        /// <summary>
        /// Draws the frame rate <see cref="IXDrawable"/>.<see cref="IXDrawable"/>.
        /// </summary>
        /// <param name="gameTime">A GameTime object that holds timebased game information.</param>
        public void Draw(GameTime gameTime)
        {
            Scene.Game.SpriteBatch.Begin();

            TimeSpan ELapsedTime= gameTime.ElapsedGameTime;

            // The elapsed milliseconds are truncated to an integer. Frames shorter than one
            // millisecond truncate to zero and are skipped to avoid dividing by zero, which leaves
            // the readout blank for that frame.
            if ((int)ELapsedTime.TotalMilliseconds>0)
            Scene.Game.SpriteBatch.DrawString(Scene.Game.Font, ""+1000/(int)gameTime.ElapsedGameTime.TotalMilliseconds+" FPS", Position, Color.White * 0.5f);

            Scene.Game.SpriteBatch.End();
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }




        /// <summary>
        /// Gets the draw index <see cref="IXDrawable"/>.<see cref="IXDrawable"/>.
        /// </summary>
        public int DrawOderIndex { get; set; }
        public Vector2 Position { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }


        /// <summary>
        /// Gets the scene.
        /// </summary>
        public XScene Scene { get; set; }

        /// <summary>
        /// Gets the init oder index <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
        /// </summary>
        public int InitializeOderIndex { get; set; }

        /// <summary>
        /// Initializes the XfpsRenderer instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
        /// </summary>
        /// <param name="scene">The scene.</param>
        /// <param name="loadingParameters">The loading parameters.</param>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
            // 75 pixels in from the right edge and 25 up from the bottom, e.g. (725, 455) on an
            // 800 by 480 viewport.
            Position = new Vector2(scene.Game.GraphicsDevice.Viewport.Width - 75, scene.Game.GraphicsDevice.Viewport.Height - 25);

        }


        /// <summary>
        /// Unloads the XfpsRenderer instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
        /// </summary>
        public void Unload() { }

        public XfpsRenderer()
        {
            DrawOderIndex = 1000;
            Position = new Vector2(20, 20);
        }


    }
}
