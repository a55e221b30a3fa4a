/*
 * Debug view that reads faces of a cube render target back from the GPU every frame and draws them
 * as flat sprites in one horizontal row. Initialize allocates one 2D texture per cube face, sized
 * from this entity's loading parameters. Draw copies face pixels into those textures and renders
 * them through the scene's sprite batch, and Unload disposes them. Initialize must therefore run
 * before either of the other two.
 */
using System;
using System.Collections.Generic;
using Dalderel.Core.Interfaces;
using Dalderel.Core.Debug;
using Dalderel.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.LoadingParameters;


namespace Dalderel.Core.Debug
{
    #region Render Environment Map Node / Debug
    /// <summary>
    /// Debug view for the elements rendered with cube environment maps
    /// </summary>
    public class XEnvironmentMapElementRenderer : IXDrawable
    {
        /// <summary>
        /// One CPU-filled copy target per cube face, created in Initialize and refilled on every
        /// Draw.
        /// </summary>
        private Texture2D _facePositiveX;
        private Texture2D _facePositiveY;
        private Texture2D _facePositiveZ;
        private Texture2D _faceNegativeX;
        private Texture2D _faceNegativeY;
        private Texture2D _faceNegativeZ;
        private bool _visible = true;
        private int _initializeOderIndex = 1000;
        private int _drawOderIndex = 2147483597;


        /// <summary>
        /// Constructs a debug node.
        /// </summary>
        /// <param name="renderTarget">Cube render target to be renderer</param>
        public XEnvironmentMapElementRenderer(XRenderTargetCube renderTarget)
        {
            // Only the target is stored here; the face textures are created later, in Initialize.
            EnvironmentMapRenderer = renderTarget;

        }
        #region Implementation of IXEntity

        public XScene Scene { get; set; }
        public int InitializeOderIndex
        {
            get
            {
                return _initializeOderIndex;
            }
            private set
            {
                _initializeOderIndex = value;
            }
        }
        /// <summary>
        /// The loading parameters must hold an XRenderTargetCubeLoadingParameters entry keyed by
        /// this instance, otherwise the lookup or the cast throws. Its Size has to equal
        /// RenderTarget.Size, because Draw copies arrays of RenderTarget.Size squared colours into
        /// these textures and SetData needs the lengths to agree.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // initialize textures for each face with the size of the rendertarget
            int size = ((XRenderTargetCubeLoadingParameters)loadingParameters[this]).Size;
            _facePositiveX = new Texture2D(scene.Game.GraphicsDevice, size, size);
            _facePositiveY = new Texture2D(scene.Game.GraphicsDevice, size, size);
            _facePositiveZ = new Texture2D(scene.Game.GraphicsDevice, size, size);
            _faceNegativeX = new Texture2D(scene.Game.GraphicsDevice, size, size);
            _faceNegativeY = new Texture2D(scene.Game.GraphicsDevice, size, size);
            _faceNegativeZ = new Texture2D(scene.Game.GraphicsDevice, size, size);
            
        }

        /// <summary>
        /// Assumes Initialize already ran; until then the textures are null.
        /// </summary>
        public void Unload()
        {
            _facePositiveX.Dispose();
            _facePositiveY.Dispose();
            _facePositiveZ.Dispose();
            _faceNegativeX.Dispose();
            _faceNegativeY.Dispose();
            _faceNegativeZ.Dispose();
        }
        #endregion

        #region Implementation of IXDrawable

        public int DrawOderIndex
        {
            get
            {
                return _drawOderIndex;
            }
            set
            {
                _drawOderIndex = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public void Draw(GameTime gameTime)
        {
            // draw each face to the faces
            var textureData = new Color[EnvironmentMapRenderer.RenderTarget.Size * EnvironmentMapRenderer.RenderTarget.Size];
            // For each face, a fresh array of Size by Size colours is filled from the cube face
            // and copied into the matching 2D texture. This is a GPU-to-CPU readback every frame,
            // so its cost grows with the square of Size.
            EnvironmentMapRenderer.RenderTarget.GetData(CubeMapFace.PositiveX, textureData);
            _facePositiveX.SetData(textureData);
            textureData = new Color[EnvironmentMapRenderer.RenderTarget.Size * EnvironmentMapRenderer.RenderTarget.Size];
            EnvironmentMapRenderer.RenderTarget.GetData(CubeMapFace.PositiveY, textureData);
            _facePositiveY.SetData(textureData);
            textureData = new Color[EnvironmentMapRenderer.RenderTarget.Size * EnvironmentMapRenderer.RenderTarget.Size];
            EnvironmentMapRenderer.RenderTarget.GetData(CubeMapFace.PositiveZ, textureData);
            _facePositiveZ.SetData(textureData);
            textureData = new Color[EnvironmentMapRenderer.RenderTarget.Size * EnvironmentMapRenderer.RenderTarget.Size];
            EnvironmentMapRenderer.RenderTarget.GetData(CubeMapFace.NegativeX, textureData);
            _faceNegativeX.SetData(textureData);
            textureData = new Color[EnvironmentMapRenderer.RenderTarget.Size * EnvironmentMapRenderer.RenderTarget.Size];
            EnvironmentMapRenderer.RenderTarget.GetData(CubeMapFace.NegativeY, textureData);
            _faceNegativeY.SetData(textureData);
            textureData = new Color[EnvironmentMapRenderer.RenderTarget.Size * EnvironmentMapRenderer.RenderTarget.Size];
            EnvironmentMapRenderer.RenderTarget.GetData(CubeMapFace.NegativeZ, textureData);
            _faceNegativeZ.SetData(textureData);
            // Scene is read here but Initialize does not assign it, so it has to be set through
            // the Scene property before the first Draw.
            Scene.Game.SpriteBatch.Begin();
            // Faces go in one row whose top edge is at y = Size, each shifted right by one face
            // width: for Size 256 the x positions are 0, 256, 512, 768 and 1024.
            Scene.Game.SpriteBatch.Draw(_faceNegativeX, new Vector2(0, EnvironmentMapRenderer.RenderTarget.Size), Color.White);
            Scene.Game.SpriteBatch.Draw(_faceNegativeZ, new Vector2(EnvironmentMapRenderer.RenderTarget.Size, EnvironmentMapRenderer.RenderTarget.Size), Color.White);
            Scene.Game.SpriteBatch.Draw(_facePositiveX, new Vector2(EnvironmentMapRenderer.RenderTarget.Size * 2, EnvironmentMapRenderer.RenderTarget.Size), Color.White);
            Scene.Game.SpriteBatch.Draw(_facePositiveZ, new Vector2(EnvironmentMapRenderer.RenderTarget.Size * 3, EnvironmentMapRenderer.RenderTarget.Size), Color.White);
            Scene.Game.SpriteBatch.Draw(_faceNegativeX, new Vector2(EnvironmentMapRenderer.RenderTarget.Size * 4, EnvironmentMapRenderer.RenderTarget.Size), Color.White);
            // Begin and End are paired inside this method, so Draw must not be called while a
            // Begin on the same sprite batch is still open.
            Scene.Game.SpriteBatch.End();
        }
        #endregion

        /// <summary>
        /// Get the environment map renderer which will be debugged
        /// </summary>
        public XRenderTargetCube EnvironmentMapRenderer { get; set; }
    }
    #endregion
}
