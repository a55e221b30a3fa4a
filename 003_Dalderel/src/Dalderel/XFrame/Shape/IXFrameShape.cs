/*
 * Contract for a shape tied to a frame control: color, rectangle and alignment, initialization
 * with the control, drawing at an offset with a sprite batch, and setting alignment and bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.XFrame.Shape
{
    public interface IXFrameShape
    {
        Color Color { get; set; }
        Rectangle Rectangle { get; set; }
        XFrameAlignment Alignment { get; set; }
        XFrameControl Control { get; set; }

        void Initialize(XFrameControl control);
        void Draw(Vector2 offset, SpriteBatch spriteBatch);
        void SetAlignmentAndBounding(Rectangle r, bool overrideBoundings);
    }
}
