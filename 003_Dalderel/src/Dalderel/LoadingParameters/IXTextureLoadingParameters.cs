/*
 * Loading parameters that expose a 2D texture.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.LoadingParameters
{
    public interface IXTextureLoadingParameters : IXLoadingParameters
    {
        Texture2D Texture { get; }
    }
}
