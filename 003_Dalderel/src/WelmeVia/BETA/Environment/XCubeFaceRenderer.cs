/*
 * Shows one face of the environment renderer's cube map as a flat sprite. Initialize allocates a
 * square texture and pixel buffer matching the cube's edge size. Each Draw copies the chosen face
 * into the buffer, uploads it to the texture and draws it at Position in its own SpriteBatch
 * batch. Unload releases the texture, after which Draw does nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace WelmeVia.BETA.Environment
{
    public class XCubeFaceRenderer : IXDrawable, IXEntity
    {
        #region Private Fields

        private readonly XEnvironmentRenderer _environmentRenderer;
        /// <summary>
        /// Holds one face's pixels, Size times Size entries, e.g. 65,536 for a cube 256 texels
        /// wide, so its length matches both the face and _texture.
        /// </summary>
        private Color[] _data;
        private Texture2D _texture;
        private int _drawOderIndex = 10000;
        private CubeMapFace _face = CubeMapFace.NegativeZ;
        private int _initializeOderIndex = 10000;
        private Vector2 _position = Vector2.Zero;
        private bool _visible = true;

        #endregion

        #region Constructors (1) 

            public XCubeFaceRenderer(XEnvironmentRenderer environmentRenderer)
        {
            _environmentRenderer = environmentRenderer;
        }

        #endregion Constructors 

        #region Public Properties

            public int DrawOderIndex
        {
            get { return _drawOderIndex; }
            set { _drawOderIndex = value; }
        }

        public CubeMapFace Face
        {
            get { return _face; }
            set { _face = value; }
        }

        public int InitializeOderIndex
        {
            get { return _initializeOderIndex; }
            private set { _initializeOderIndex = value; }
        }

        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public XScene Scene { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        #endregion Public Properties

        #region Public Methods (3) 

            public void Draw(GameTime gameTime)
        {
            // Skips drawing until Initialize has succeeded, and again after Unload or a failed
            // Initialize.
            if (_texture == null || _data == null) return;
            ((TextureCube)_environmentRenderer.EnvironmentMap).GetData(Face, _data);
            _texture.SetData(_data);
            // Begin and End are called here, so Draw must not run while another batch on the same
            // SpriteBatch is open.
            Scene.Game.SpriteBatch.Begin();
            Scene.Game.SpriteBatch.Draw(_texture, _position, Color.White);
            Scene.Game.SpriteBatch.End();
        }

            public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
            {
                try
                {
                    Scene = scene;
                    // Both dimensions come from the cube's single edge size, which keeps the 2D
                    // texture exactly one face large.
                    _texture = new Texture2D(Scene.Game.GraphicsDevice, ((TextureCube)_environmentRenderer.EnvironmentMap).Size, ((TextureCube)_environmentRenderer.EnvironmentMap).Size);
                    _data = new Color[_texture.Width * _texture.Height];
                }
                catch (Exception e)
                {
                    // On failure the texture is disposed and both fields cleared, so Draw's guard
                    // turns every later call into a no-op.
                    System.Diagnostics.Debug.WriteLine("XCubeFaceRenderer initialization failed: " + e);
                    if (_texture != null) _texture.Dispose();
                    _texture = null;
                    _data = null;
                }
            }

            public void Unload()
            {
                if (_texture != null) _texture.Dispose();
                _texture = null;
            }

        #endregion Public Methods 
    }
}
