/*
 * Entity contract for drawing with its own visibility flag and draw order index.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXOffscreenDrawable : IXEntity
    {
        bool Visible { get; set; }

        void Draw(GameTime gameTime);

        int DrawOrderIndex { get; set; }
    }
}
