/*
 * Drawable contract exposing a bounding sphere for cull tests.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXCullTestable : IXDrawable
    {
        BoundingSphere BoundingSphere { get; }
    }
}
