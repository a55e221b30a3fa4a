using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXTransformable : IXEntity
    {
        Matrix World { get; set; }
    }
}
