/*
 * Spinning loading indicator drawn as two overlaid copies of one texture: a larger layer turning
 * with an accumulated angle and a smaller layer turning the other way faster, each pulsing in
 * scale. Update advances the angle from elapsed game time, Initialize loads the texture, and the
 * three Draw overloads share the same two draw calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TallaNia.UI.Theme;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace TallaNia.UI.Controls
{
    public class LoadingIndicator : XFrameControl, IXUpdateable
    {
        /// <summary>
        /// Radians accumulated by Update and used by every Draw overload.
        /// </summary>
        private float _loadingIndicatorRotation;

        private Texture2D _texture;
        private bool _active = true;
        private bool _forceUpdate = true;

        /// <summary>
        /// Stores the position in the backing field; the bounding box is only computed once the
        /// texture is loaded.
        /// </summary>
        public LoadingIndicator(Vector2 position)
        {
            _position = position;
        }

        /// <summary>
        /// Loads the texture used by every draw call and by the bounding box, so Draw must not run
        /// before this.
        /// </summary>
        public override void Initialize(XScene scene,
                                        System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters>
                                            loadingParameters)
        {
            _texture = scene.Content.Load<Texture2D>("UI//loading");
        }

        public int UpdateOderIndex { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate
        {
            get { return _forceUpdate; }
            set { _forceUpdate = value; }
        }

        /// <summary>
        /// Adds 3 radians per second of elapsed time: a 1/60 s frame adds 0.05, and a full turn of
        /// the outer layer takes about 2.1 s.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            _loadingIndicatorRotation += (float) gameTime.ElapsedGameTime.TotalSeconds*3.0f;
        }

        /// <summary>
        /// Centres the box on Position using integer halves, e.g. a 64x32 texture at (100, 100)
        /// gives (68, 84, 64, 32); nothing changes until the texture is loaded.
        /// </summary>
        public override void UpdateBoundingBox()
        {
            if (_texture != null)
            {
                BoundingBox = new Rectangle((int) (Position.X - _texture.Width/2), (int) (Position.Y - _texture.Height/2),
                                            _texture.Width, _texture.Height);
            }
        }

        /// <summary>
        /// Opens and closes its own SpriteBatch, unlike the other two overloads, which expect the
        /// caller to have begun it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Scene.Game.SpriteBatch.Begin();
            // Outer layer: the scale cos(angle)*0.15+1 swings between 0.85 and 1.15; the origin
            // uses half the width for both axes.
            Scene.Game.SpriteBatch.Draw(_texture, Position, _texture.Bounds, Color,
                                        _loadingIndicatorRotation,
                                        new Vector2(_texture.Width/2),
                                        (float) Math.Cos(_loadingIndicatorRotation)*0.15f + 1.0f,
                                        SpriteEffects.None, 0);
            // Inner layer: (2π - angle)*1.25 turns it opposite to the outer layer at 1.25 times
            // the rate, and sin(1.25*angle)*0.1+0.5 keeps its scale between 0.4 and 0.6.
            Scene.Game.SpriteBatch.Draw(_texture, Position, _texture.Bounds, Color,
                                        (MathHelper.TwoPi - _loadingIndicatorRotation)*1.25f,
                                        new Vector2(_texture.Width/2),
                                        (float) Math.Sin(_loadingIndicatorRotation*1.25f)*0.1f + 0.5f,
                                        SpriteEffects.None, 0);
            Scene.Game.SpriteBatch.End();
        }

        /// <summary>
        /// Same two layers shifted by the offset, drawn into an already begun SpriteBatch.
        /// </summary>
        public override void Draw(Vector2 offset)
        {
            Scene.Game.SpriteBatch.Draw(_texture, Position + offset, _texture.Bounds, Color,
                                        _loadingIndicatorRotation,
                                        new Vector2(_texture.Width/2),
                                        (float) Math.Cos(_loadingIndicatorRotation)*0.15f + 1.0f,
                                        SpriteEffects.None, 0);
            Scene.Game.SpriteBatch.Draw(_texture, Position + offset, _texture.Bounds, Color,
                                        (MathHelper.TwoPi - _loadingIndicatorRotation)*1.25f,
                                        new Vector2(_texture.Width/2),
                                        (float) Math.Sin(_loadingIndicatorRotation*1.25f)*0.1f + 0.5f,
                                        SpriteEffects.None, 0);
        }

        public override void Draw()
        {
            Scene.Game.SpriteBatch.Draw(_texture, Position, _texture.Bounds, Color,
                                        _loadingIndicatorRotation,
                                        new Vector2(_texture.Width/2),
                                        (float) Math.Cos(_loadingIndicatorRotation)*0.15f + 1.0f,
                                        SpriteEffects.None, 0);
            Scene.Game.SpriteBatch.Draw(_texture, Position, _texture.Bounds, Color,
                                        (MathHelper.TwoPi - _loadingIndicatorRotation)*1.25f,
                                        new Vector2(_texture.Width/2),
                                        (float) Math.Sin(_loadingIndicatorRotation*1.25f)*0.1f + 0.5f,
                                        SpriteEffects.None, 0);
        }
    }
}
