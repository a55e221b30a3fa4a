/*
 * Contract exposing blend, rasterizer and depth-stencil states.
 */
using Microsoft.Xna.Framework.Graphics;

namespace WelmeVia.BETA
{
    public interface IXRenderStateable
    {
        BlendState BlendState { get; }
        RasterizerState RasterizerState { get; }
        DepthStencilState DepthStencilState { get; }
    }
}
