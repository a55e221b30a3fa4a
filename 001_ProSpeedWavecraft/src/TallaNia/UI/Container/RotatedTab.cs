/*
 * A panel that draws its children shifted up in proportion to its horizontal offset, ignoring the
 * incoming vertical offset. For example, an X offset of 800 draws at Y -70 and -400 draws at Y 35.
 */
using Microsoft.Xna.Framework;
using Dalderel.XFrame.Controls;

namespace TallaNia.UI.Container
{
    public class RotatedTab : XFrameControlPanel
    {
        public RotatedTab(Rectangle rectangle) : base(rectangle)
        {
        }

        public RotatedTab(int width, int height) : base(width, height)
        {
        }

        public override void Draw(Vector2 offset)
        {
            base.Draw(new Vector2(offset.X, offset.X/800f*-70));
        }
    }
}
