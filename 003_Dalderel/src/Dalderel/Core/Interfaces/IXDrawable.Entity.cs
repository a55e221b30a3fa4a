using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public partial interface IXDrawable : IXEntity
    {
    }
}
