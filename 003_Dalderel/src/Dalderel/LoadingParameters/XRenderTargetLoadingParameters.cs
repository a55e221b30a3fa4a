/*
 * Creates a 2D render target on the scene's graphics device the first time Initialize runs, unless
 * RenderTarget was already assigned. Property changes after that are ignored until RenderTarget is
 * set back to null.
 */
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XRenderTargetLoadingParameters : IXLoadingParameters
    {
        #region Constructor
        /// <summary>
        /// Square target: a size of 512 chains to the width-height constructor as 512 by 512.
        /// </summary>
        public XRenderTargetLoadingParameters(int size)
            : this(size, size)
        {
        }

        /// <summary>
        /// Defaults are no mipmaps, a 32-bit Color surface and a 24-bit depth buffer with 8-bit
        /// stencil.
        /// </summary>
        public XRenderTargetLoadingParameters(int width, int height)
        {
            Width = width;
            Height = height;
            MipMap = false;
            SurfaceFormat = SurfaceFormat.Color;
            DepthFormat = DepthFormat.Depth24Stencil8;
            
        }
        public XRenderTargetLoadingParameters(int width, int height, bool mipMap, SurfaceFormat surfaceFormat, DepthFormat depthFormat)
        {
            Width = width;
            Height = height;
            MipMap = mipMap;
            SurfaceFormat = surfaceFormat;
            DepthFormat = depthFormat;
        }
        #endregion Constructor
        #region Properties
        public int Width { get; set; }
        public int Height { get; set; }
        public bool MipMap { get; set; }
        public SurfaceFormat SurfaceFormat { get; set; }
        public DepthFormat DepthFormat { get; set; }
        public RenderTarget2D RenderTarget { get; set; }
        #endregion Properties
        #region Abstraction

        /// <summary>
        /// Releases nothing; the target created by Initialize stays referenced by RenderTarget.
        /// </summary>
        public void Dispose()
        {
        }

        public void Initialize(XScene scene)
        {
            if (RenderTarget == null)
            {
                RenderTarget = new RenderTarget2D(scene.Game.GraphicsDevice, Width, Height, MipMap, SurfaceFormat, DepthFormat);
            }
        }
        #endregion Abstraction
        public XContentManager ContentManager { get; set; }
    }
}
