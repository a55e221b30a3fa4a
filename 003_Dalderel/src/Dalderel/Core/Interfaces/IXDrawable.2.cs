using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXDrawable : IXEntity
    {
        int DrawOderIndex { get; set; }
        bool Visible { get; set; }

        void Draw(GameTime gameTime);
    }
}
