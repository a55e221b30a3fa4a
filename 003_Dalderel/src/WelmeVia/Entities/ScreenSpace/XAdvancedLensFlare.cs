/*
 * A lens flare whose Draw override repeats the base drawing: the sprite is centred at
 * lightPosition plus lightDirection times Position and faded by occlusionAlpha.
 */
using Dalderel.Entities.ScreenSpace;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace WelmeVia.Entities.ScreenSpace
{
    class XAdvancedLensFlare : XLensFlare
    {
        public override void Draw(Vector2 lightPosition, Vector2 lightDirection, SpriteBatch spriteBatch, float occlusionAlpha)
        {
            Vector2 pos = lightPosition + lightDirection * Position;
            spriteBatch.Draw(Texture, new Rectangle((int)(pos.X - _halfWidth), (int)(pos.Y - _halfHeight), _width, _height), Color * occlusionAlpha);
        }
    }
}
