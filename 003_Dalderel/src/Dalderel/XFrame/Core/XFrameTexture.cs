/*
 * Draws one texture as a UI control, with a size, scale and rotation origin. Initialize picks the
 * texture from the loading parameters or falls back to the game's blank texture. It then enables
 * UpdateBoundingBox, which turns the origin and size into the control's hit rectangle. A size of
 * (-1, -1) means "use the texture's pixel size". The origin defaults to the texture centre unless
 * the Origin setter was used. Draw(Vector2) and Draw() expect the caller to have begun the
 * SpriteBatch, while Draw(GameTime) begins and ends its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.XFrame.Core
{
    public class XFrameTexture : XFrameControl
    {
        private Vector2 _origin = Vector2.Zero;
        /// <summary>
        /// A non-positive component means the size is taken from the texture on the next texture
        /// assignment or bounding-box update.
        /// </summary>
        private Vector2 _size = new Vector2(-1, -1);

        /// <summary>
        /// Once Origin has been set, UpdateBoundingBox stops resetting it to the texture centre.
        /// </summary>
        private bool _isCustomOrigin = false;

        protected bool IsInitialized = false;

        public Vector2 Origin
        {
            set
            {
                _origin = value;
                _isCustomOrigin = true;
            }
            get { return _origin; }
        }

        public Vector2 Size
        {
            set
            {
                _size = value;
                UpdateBoundingBox();
            }
            get { return _size; }
        }

        protected Texture2D _texture;

        public Texture2D Texture
        {
            set
            {
                // The origin is rescaled in proportion to the new texture, e.g. (16, 16) on a
                // 32×32 texture becomes (32, 32) on a 64×64 one. With no previous texture the old
                // and new sizes are equal, so the origin is unchanged. The bounding box is not
                // updated here.
                Vector2 prewSize = _texture == null ? new Vector2(value.Width, value.Height) : new Vector2(_texture.Width, _texture.Height);
                _texture = value;
                _origin = new Vector2(Origin.X / prewSize.X * Texture.Width, Origin.Y / prewSize.Y * Texture.Height);

                if(Size.X <= 0 || Size.Y <= 0)
                {
                    _size = new Vector2(_texture.Width, _texture.Height);
                }
            }
            get { return _texture; }
        }

        public XFrameTexture()
        {
            _size = new Vector2(-1, -1);
        }

        public XFrameTexture(Vector2 position)
        {
            _position = position;
            _size = new Vector2(-1, -1);
        }

        public XFrameTexture(Vector2 position, Vector2 size)
        {
            _position = position;
            _size = size;
        }

        public XFrameTexture(Rectangle rectangle)
        {
            _size = new Vector2(rectangle.Width, rectangle.Height);
            _position = new Vector2(rectangle.X, rectangle.Y);
        }

        /// <summary>
        /// Does nothing before Initialize, since the texture may not exist yet.
        /// </summary>
        public override void UpdateBoundingBox()
        {
            if (!IsInitialized)
                return;

            if (Size.X <= 0 || Size.Y <= 0)
            {
                _size = new Vector2(_texture.Width, _texture.Height);
            }

            if (!_isCustomOrigin)
            {
                _origin = new Vector2(Texture.Width * .5f, Texture.Height * .5f);
            }

            // Converts the origin from texture pixels to drawn pixels. Example: a 64×32 texture
            // drawn at 128×64 with scale 1 and the centre origin (32, 16) gives (64, 32). At
            // position (200, 100) the box is then (136, 68, 128, 64).
            Vector2 scaledOrigin = new Vector2(Origin.X / Texture.Width * Size.X * Scale, Origin.Y / Texture.Height * Size.Y * Scale);

            BoundingBox = new Rectangle((int)(Position.X - scaledOrigin.X), (int)(Position.Y - scaledOrigin.Y), (int)(Size.X * Scale), (int)(Size.Y * Scale));
        }

        public override void Initialize(Dalderel.Core.XScene scene, System.Collections.Generic.Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            Scene = scene;

            try
            {
                if (loadingParameters.ContainsKey(this) && loadingParameters[this] is IXTextureLoadingParameters)
                {
                    _texture = (loadingParameters[this] as IXTextureLoadingParameters).Texture;
                }
                else
                {
                    _texture = scene.Game.BlankTexture;
                }

                // Must be set before UpdateBoundingBox, which returns early otherwise.
                IsInitialized = true;

                UpdateBoundingBox();
            }
            catch (System.Exception e)
            {
                

                // A failure is only logged, and base initialization still runs afterwards.
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }

            base.Initialize(scene, loadingParameters);
        }

        /// <summary>
        /// Offset shifts the destination, which is how scrolling and paging containers move this
        /// control. The origin is in source-texture pixels, so Position marks where the origin
        /// lands.
        /// </summary>
        public override void Draw(Vector2 offset)
        {
            if(Scale == 1)
                Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int)(Position.X + offset.X), (int)(Position.Y+ offset.Y), (int) Size.X, (int) Size.Y),
                                            new Rectangle(0, 0, Texture.Width, Texture.Height), _color, Rotation, Origin, _spriteEffects, 0);
            else
            {
                Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int)(Position.X + offset.X), (int)(Position.Y + offset.Y),
                                                                   (int)(Size.X * Scale),
                                                                   (int)(Size.Y * Scale)),
                                            new Rectangle(0, 0, Texture.Width, Texture.Height), _color, Rotation,
                                            Origin, _spriteEffects, 0);
            }
        }

        public override void Draw()
        {
            if (Scale == 1)
                Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int)Position.X, (int)Position.Y, (int) Size.X, (int) Size.Y),
                                            new Rectangle(0, 0, Texture.Width, Texture.Height), _color, Rotation, Origin, _spriteEffects, 0);
            else
            {
                Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int) Position.X, (int) Position.Y, (int) (Size.X*Scale),
                                                                   (int) (Size.Y*Scale)),
                                            new Rectangle(0, 0, Texture.Width, Texture.Height), _color, Rotation,
                                            Origin, _spriteEffects, 0);
            }
        }

        //If no SpriteBatch started
        public override void Draw(GameTime gameTime)
        {
            Scene.Game.SpriteBatch.Begin();

            if(Scale == 1)
                Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int)Position.X, (int)Position.Y, (int) Size.X, (int) Size.Y),
                                            new Rectangle(0, 0, Texture.Width, Texture.Height), _color, Rotation, Origin, _spriteEffects, 0);
            else
            {
                Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int) Position.X, (int) Position.Y, (int) (Size.X*Scale),
                                                                   (int) (Size.Y*Scale)),
                                            new Rectangle(0, 0, Texture.Width, Texture.Height), _color, Rotation,
                                            Origin, _spriteEffects, 0);
            }

            Scene.Game.SpriteBatch.End();
        }
    }
}
