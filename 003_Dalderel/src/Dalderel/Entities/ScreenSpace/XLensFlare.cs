/*
 * Draws one lens-flare sprite on the line through the light's screen position, at a distance set
 * by Position. The sprite is tinted by Color and faded by the occlusion alpha. Full and half sizes
 * are kept in step by the setters, so Draw can centre the rectangle without dividing each frame.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Dalderel.Entities.ScreenSpace
{
    class XLensFlare
    {
        /// <summary>
        /// Setting a full size stores its half by integer division, so a width of 5 gives a half of
        /// 2. Setting a half doubles it, so a HalfWidth of 2 gives a width of 4.
        /// </summary>
        protected int _width, _halfWidth, _height, _halfHeight;

        #region Properties
        public Color Color { get; set; }
        public float Position { get; set; }
        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                _halfWidth = Width / 2;
            }
        }
        public int HalfWidth
        {
            get { return _halfWidth; }
            set
            {
                _halfWidth = value;
                _width = 2 * _halfWidth;
            }
        }
        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
                _halfHeight = Height / 2;
            }
        }
        public int HalfHeight
        {
            get { return _halfHeight; }
            set
            {
                _halfHeight = value;
                Height = _halfHeight * 2;
            }
        }
        public Texture2D Texture { get; set; }
        #endregion

        #region Methods
        public virtual void Draw(Vector2 lightPosition, Vector2 lightDirection, SpriteBatch spriteBatch, float occlusionAlpha)
        {
            // Position scales lightDirection. For example, a light at (100,50) with direction
            // (20,10) and Position 0.5 gives (110,55), while Position 0 puts the flare on the
            // light itself.
            Vector2 pos = lightPosition + lightDirection * Position;
            // Subtracting the half sizes makes pos the centre of the rectangle. Multiplying Color
            // by occlusionAlpha scales all four channels, so 0 hides the flare.
            spriteBatch.Draw(Texture, new Rectangle((int)(pos.X - _halfWidth), (int)(pos.Y - _halfHeight), _width, _height), Color * occlusionAlpha);
        }
        #endregion
    }


}
