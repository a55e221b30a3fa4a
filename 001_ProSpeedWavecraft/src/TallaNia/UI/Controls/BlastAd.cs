/*
 * Shows a pulsing advert button: a ray texture spins around its center behind red text that is
 * tilted by -15 degrees. Initialize loads the texture and the text font and must run before
 * Update, Draw or UpdateBoundingBox, all of which read _texture. Each Update call advances one
 * time value that sets both the texture's rotation and the text's scale pulse, and it also shifts
 * the colors. Draw(GameTime) opens and closes its own sprite batch, while Draw(Vector2) draws into
 * a batch the caller has already begun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;

namespace TallaNia.UI.Controls
{
    internal class BlastAd : XFrameTextureButton, IXUpdateable
    {
        private readonly XFrameText _text;

        public BlastAd(Vector2 position, string text)
        {
            _text = new XFrameText(text)
                        {Rotation = MathHelper.ToRadians(-15), Color = Color.Red};
            _position = position;
        }

        public override void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            // The bounding box at the end of this method depends on this texture, so the load has
            // to come first.
            _texture = scene.Content.Load<Texture2D>(@"UI//Ray");
            var loadingParam =
                new XSpriteBatchTextLoadingParameters(@"UI//minifont");
            loadingParam.Initialize(scene);
            // The text gets its own loading parameters, keyed by the text entity, rather than
            // reusing the ones passed to this button.
            var loadingParams = new System.Collections.Generic.Dictionary
                <IXEntity, IXLoadingParameters>
                                    {
                                        {_text, loadingParam},
                                    };
            _text.Initialize(scene, loadingParams);

            UpdateBoundingBox();
        }

        public int UpdateOderIndex { get; set; }

        public bool Active { get { return _active; } set { _active = value; } }

        public bool ForceUpdate { get { return _forceUpdate; } set { _forceUpdate = value; } }

        private bool _active = true;

        private bool _forceUpdate = true;

        /// <summary>
        /// Accumulated seconds, used both as the texture's rotation in radians and as the phase of
        /// the text's scale pulse.
        /// </summary>
        private float _loadingIndicatorRotation;

        public void Update(GameTime gameTime)
        {
            _loadingIndicatorRotation += (float)gameTime.ElapsedGameTime.TotalSeconds;
            _text.Position = Position;
            // (sin + 2) / 2 keeps the factor between 0.5 and 1.5, so with Scale 2 the text size
            // swings between 1 and 3.
            _text.Scale = (((float)Math.Sin(_loadingIndicatorRotation * 1.25f) + 2) / 2) * Scale;
            // (sin + 1) * 0.5 maps the sine into the 0 to 1 range that Lerp expects.
            _text.Color = Color.Lerp(Color.Red, Color.OrangeRed,
                ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds) + 1) * 0.5f);
            Color = Color.Lerp(Color.White, Color.PeachPuff,
                ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 0.5f) + 1) * 0.5f);
        }

        public override void Draw(GameTime gameTime)
        {
            Scene.Game.SpriteBatch.Begin();

            Scene.Game.SpriteBatch.Draw(_texture,
                Position,
                _texture.Bounds,
                Color,
                _loadingIndicatorRotation,
                new Vector2(_texture.Width / 2),
                Scale,
                SpriteEffects.None,
                0);

            Scene.Game.SpriteBatch.End();

            _text.Draw(gameTime);
        }

        public override void Draw(Vector2 offset)
        {
            Scene.Game.SpriteBatch.Draw(_texture,
                Position + offset,
                _texture.Bounds,
                Color,
                _loadingIndicatorRotation,
                new Vector2(_texture.Width / 2),
                Scale,
                SpriteEffects.None,
                0);

            _text.Draw(offset);
        }

        public override void Draw()
        {
        }

        public override void UpdateBoundingBox()
        {
            // The box is centered on Position with the scaled texture size, so a 64x64 texture at
            // (100,100) with Scale 2 gives (36,36,128,128).
            BoundingBox = new Rectangle((int)(Position.X - (_texture.Width / 2) * Scale), (int)(Position.Y - (_texture.Height / 2) * Scale), (int)(_texture.Width * Scale), (int)(_texture.Height * Scale));
        }
    }
}
