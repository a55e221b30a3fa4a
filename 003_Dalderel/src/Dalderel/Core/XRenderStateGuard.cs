/*
 * Drawable entity that, when drawn, writes its three stored render states onto the game's
 * GraphicsDevice. Its DrawOderIndex sets where in the draw sequence that happens, so drawables
 * after it start from these states. Initialize and Unload do nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Core
{
    public class XRenderStateGuard : IXDrawable
    {
        /// <summary>
        /// The defaults are opaque blending, the default depth-stencil state and counter-clockwise
        /// culling, unless a caller replaces them.
        /// </summary>
        private BlendState _blendState = BlendState.Opaque;
        private DepthStencilState _depthStencilState = DepthStencilState.Default;
        private RasterizerState _rasterizerState = RasterizerState.CullCounterClockwise;
        private bool _visible = true;

        public BlendState BlendState
        {
            get { return _blendState; }
            set { _blendState = value; }
        }

        public DepthStencilState DepthStencilState
        {
            get { return _depthStencilState; }
            set { _depthStencilState = value; }
        }

        public RasterizerState RasterizerState
        {
            get { return _rasterizerState; }
            set { _rasterizerState = value; }
        }

        #region IXDrawable Members

        public int DrawOderIndex { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Reads Scene.Game, so Scene must be assigned before the first draw.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            Scene.Game.GraphicsDevice.BlendState = BlendState;
            Scene.Game.GraphicsDevice.DepthStencilState = DepthStencilState;
            Scene.Game.GraphicsDevice.RasterizerState = RasterizerState;
        }

        #endregion

        #region IXEntity Members

        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

        #endregion
    }
}
