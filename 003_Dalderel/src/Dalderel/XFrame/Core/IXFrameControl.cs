/*
 * Drawable contract for a frame control: sprite batch, color, scale, position, rotation and sprite
 * effects. It has a rectangle bounding box with a rotated precise variant and a pixel-perfect
 * flag. It draws with or without an offset and can refresh its bounding box.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;

namespace Dalderel.XFrame.Core
{
    public interface IXFrameControl : IXDrawable
    {
        SpriteBatch SpriteBatch { get; set; }
        Color Color { get; set; }
        float Scale { get; set; }
        Vector2 Position { get; set; }
        float Rotation { get; set; }
        SpriteEffects SpriteEffects { get; set; }
        Rectangle BoundingBox { get; }
        RotatedRectangle PreciseBoundingBox { get; }
        bool PixelPerfect { get; set; }

        void Draw(Vector2 offset);
        void Draw();
        void UpdateBoundingBox();
    }
}
