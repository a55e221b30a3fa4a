/*
 * Transformable, cull-testable contract that exposes an XNA Model.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.Core.Interfaces
{
    public interface IXModel : IXTransformable, IXCullTestable
    {
        Model Model { get; }
    }
}
