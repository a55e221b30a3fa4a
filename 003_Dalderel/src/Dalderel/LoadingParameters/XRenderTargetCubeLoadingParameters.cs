/*
 * Creates a cube render target on the first Initialize from a face size, mipmap flag, surface
 * format and depth format. A RenderTarget assigned beforehand is kept, and later property changes
 * have no effect once one exists.
 */
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XRenderTargetCubeLoadingParameters : IXLoadingParameters
    {
        #region Constructor
        /// <summary>
        /// Defaults are no mipmaps, 16-bit Bgr565 color and no depth buffer.
        /// </summary>
        public XRenderTargetCubeLoadingParameters(int size)
        {
            Size = size;
            MipMap = false;
            SurfaceFormat = SurfaceFormat.Bgr565;
            DepthFormat = DepthFormat.None;
        }
        public XRenderTargetCubeLoadingParameters(int size, bool mipMap, SurfaceFormat surfaceFormat, DepthFormat depthFormat)
        {
            Size = size;
            MipMap = mipMap;
            SurfaceFormat = surfaceFormat;
            DepthFormat = depthFormat;
        }
        #endregion Constructor
        #region Properties
        /// <summary>
        /// Width and height in pixels of each of the six cube faces.
        /// </summary>
        public int Size { get; set; }
        public bool MipMap { get; set; }
        public SurfaceFormat SurfaceFormat { get; set; }
        public DepthFormat DepthFormat { get; set; }
        public RenderTargetCube RenderTarget { get; set; }
        #endregion Properties
        #region Abstraction
        public void Initialize(XScene scene)
        {
            if (RenderTarget == null)
            {
                RenderTarget = new RenderTargetCube(scene.Game.GraphicsDevice, Size, MipMap, SurfaceFormat, DepthFormat);
            }
        }
        #endregion Abstraction
        public XContentManager ContentManager { get; set; }

        /// <summary>
        /// Releases nothing; the created target stays referenced by RenderTarget.
        /// </summary>
        public void Dispose() { }

       
    }
}
