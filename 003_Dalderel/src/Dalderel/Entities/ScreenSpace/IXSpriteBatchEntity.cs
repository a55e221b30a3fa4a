/*
 * Drawable contract for a screen-space sprite: the sprite batch it draws with, rotation, scale,
 * position, origin, color, sprite effects and rectangle, plus a read-only size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;

namespace Dalderel.Entities.ScreenSpace
{
    public interface IXSpriteBatchEntity : IXDrawable
    {
        SpriteBatch SpriteBatch { get; set; }
        float Rotation { get; set; }
        float Scale { get; set; }
        Vector2 Position { get; set; }
        Vector2 Origin { get; set; }
        Vector2 Size { get; }
        Color Color { get; set; }
        SpriteEffects SpriteEffects { get; set; }
        Rectangle Rectangle { get; set; }
    }
}
