/*
 * Draws a texture with the game's SpriteBatch into the screen rectangle given by Position and
 * Size; without a Size the texture keeps its own. The texture comes from the entity's
 * IXTextureLoadingParameters.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities.ScreenSpace
{
    public class XSpriteBatchTexture : IXDrawable
    {
        private bool _visible = true;
        /// <summary>
        /// White leaves the texture's own colours unchanged when SpriteBatch tints it.
        /// </summary>
        private Color _color = Color.White;

        public Texture2D Texture { get; set; }
        public Vector2 Position { get; set; }
        /// <summary>
        /// Vector2.Zero, the default, means the texture's own pixel size is used.
        /// </summary>
        public Vector2 Size { get; set; }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
            // The texture is taken only when the dictionary has an entry for this entity that
            // implements IXTextureLoadingParameters. Otherwise Texture keeps what was assigned to
            // it directly.
            if (loadingParameters.ContainsKey(this) && loadingParameters[this] is IXTextureLoadingParameters)
                Texture = (loadingParameters[this] as IXTextureLoadingParameters).Texture;
        }

        public void Unload()
        {
        }

        public int DrawOderIndex { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            // Nothing is drawn without a texture.
            if (Texture == null)
                return;
            // Only an all-zero Size falls back to the texture's size; a Size of (0, 50) is used as
            // given and gives a zero-width rectangle.
            var size = Size == Vector2.Zero ? new Vector2(Texture.Width, Texture.Height) : Size;
            // Each draw gets its own Begin and End, so the sprite is flushed alone with
            // SpriteBatch's default states rather than batched with others.
            Scene.Game.SpriteBatch.Begin();
            // Position and size are truncated to whole pixels: Position (10.7, 4.2) and Size
            // (32.9, 16) give the rectangle 10, 4, 32, 16.
            Scene.Game.SpriteBatch.Draw(Texture, new Rectangle((int)Position.X, (int)Position.Y, (int)size.X, (int)size.Y), Color);
            Scene.Game.SpriteBatch.End();
        }
    }
}
