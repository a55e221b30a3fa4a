using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXUpdateable : IXEntity
    {
        int UpdateOderIndex { get; set; }
        bool Active { get; set; }
        bool ForceUpdate { get; set; }

        void Update(GameTime gameTime);
    }
}
