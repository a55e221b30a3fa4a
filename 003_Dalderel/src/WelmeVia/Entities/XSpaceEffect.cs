/*
 * Draws a screen-space glow and lens flares for one point in the world. Initialize caches the
 * viewport center and loads the glow and flare textures. Draw projects Position through the scene
 * camera. When the projected point falls inside the depth range, it draws additive sprites along
 * the line from that point toward and past the screen center. Draw does nothing until every
 * texture has loaded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using WelmeVia.Debug;

namespace WelmeVia.Entities
{
    public class XSpaceEffect : IXDrawable
    {
        private Color _color = Color.White;

        private int _drawOderIndex = 10000;

        private Vector3 _position = Vector3.Zero;

        private bool _visible = true;

        /// <summary>
        /// This is static, so every XSpaceEffect shares it. The last instance to initialize sets it
        /// for all of them, and it is not updated if the viewport later changes size.
        /// </summary>
        private static Vector2 _screenCenter;

        private Texture2D _flare1;

        private Vector2 _flare1Center;

        private Texture2D _flare2;

        private Vector2 _flare2Center;

        private Texture2D _flare3;

        private Vector2 _flare3Center;

        private Texture2D _texture;

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        #region IXEntity Members

        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        /// <summary>
        /// Exceptions are swallowed, so a failed load leaves some textures null, and Draw then
        /// returns early instead of throwing.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            try
            {
                Scene = scene;
                Viewport viewport = Scene.Game.GraphicsDevice.Viewport;
                _screenCenter = new Vector2(viewport.Width, viewport.Height) / 2f;

                _texture = Scene.Content.Load<Texture2D>("Level1//glow");

                _flare1 = Scene.Content.Load<Texture2D>("Level1//flare1");
                _flare2 = Scene.Content.Load<Texture2D>("Level1//flare07");
                _flare3 = Scene.Content.Load<Texture2D>("Level1//flare07");

                // Centers use integer division before conversion, so a texture 65 pixels wide gets
                // a center X of 32.
                _flare1Center = new Vector2(_flare1.Width / 2, _flare1.Height / 2);
                _flare2Center = new Vector2(_flare2.Width / 2, _flare2.Height / 2);
                _flare3Center = new Vector2(_flare3.Width / 2, _flare3.Height / 2);
            }
            catch (Exception)
            {
            }
        }

        public void Unload()
        {
            // NOTE: Content manager will automatically dispose all the stuffs.
        }

        #endregion IXEntity Members

        #region IXDrawable Members

        public int DrawOderIndex
        {
            get { return _drawOderIndex; }
            set { _drawOderIndex = value; }
        }

        public void Draw(GameTime gameTime)
        {
            if (_texture == null || _flare1 == null || _flare2 == null || _flare3 == null)
            {
                return;
            }

            // Projection uses the camera's World as the view matrix and identity as the world
            // matrix, so Position is taken as already in world space. The result's X and Y are
            // pixels and its Z is depth.
            var pos = Scene.Game.GraphicsDevice.Viewport.Project(_position, Scene.Camera.Projection, Scene.Camera.World, Matrix.Identity);
            // Only depths strictly between 0 and 1 are drawn; points that project outside the
            // viewport's depth range are skipped.
            if (pos.Z > 0 /* in front of the camera. */
             && pos.Z < 1 /* not behind the horizon of world(?) */)
            {
                var screenSpacePos = new Vector2(pos.X, pos.Y);

                // This is the vector from the point to the screen center, and the flares are
                // spaced along it. For example, a point at (200, 100) on a 1280 by 720 viewport
                // gives (440, 260). The 0.25 flare then lands at (310, 165), the 0.5 flare at
                // (420, 230), and the 1.5 flare at (860, 490), beyond the center.
                var toCenter = _screenCenter - screenSpacePos;

                // glow
                Scene.Game.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
                // An 800 by 20 glow band whose left edge is 400 pixels left of the point and whose
                // top is 15 pixels above it. Additive blending makes overlapping sprites brighter.
                Scene.Game.SpriteBatch.Draw(_texture, new Rectangle((int)(pos.X - 400), (int)(pos.Y - 15), 800, 20), Color);

                {
                    // A thinner 10-pixel band, a tenth of the way toward the center.
                    var xShaftVec2 = screenSpacePos + toCenter * 0.1f;
                    Scene.Game.SpriteBatch.Draw(_texture, new Rectangle((int)(xShaftVec2.X - 400), (int)(xShaftVec2.Y - 15), 800, 10), Color);
                }

                // flare1
                Scene.Game.SpriteBatch.Draw(_flare1, screenSpacePos - _flare1Center, (Color.White * 0.75f));

                // flare3
                Scene.Game.SpriteBatch.Draw(_flare3, screenSpacePos + toCenter * 0.5f - _flare2Center, Color);

                // flare2
                Scene.Game.SpriteBatch.Draw(_flare2, screenSpacePos + toCenter * 0.25f - _flare2Center, Color);

                // flare2
                Scene.Game.SpriteBatch.Draw(_flare2, screenSpacePos + toCenter * 1.5f  - _flare2Center, Color);
                // Begin and End bracket all six sprites, so they are submitted as one additive
                // batch.
                Scene.Game.SpriteBatch.End();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        #endregion IXDrawable Members
    }
}
