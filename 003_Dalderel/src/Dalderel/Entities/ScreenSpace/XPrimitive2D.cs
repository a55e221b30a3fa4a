/*
 * Draws a primitive from vertex buffers in screen space with a BasicEffect, using the scene's 2D
 * view and projection and its own World matrix. Initialize copies the buffers, primitive type and
 * counts from the entity's loading parameters and creates the effect. Draw then binds the buffers
 * and issues an indexed or a plain draw, depending on whether an index buffer was supplied.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities.ScreenSpace
{
    public class XPrimitive2D : IXTransformable, IXDrawable, IXEntity
    {
        public VertexBufferBinding[] VertexBufferBindings { get; protected set; }

        public IndexBuffer IndexBuffer { get; protected set; }

        public int VertexCount { get; set; }

        /// <summary>
        /// Number of primitives, not vertices: a triangle list of two triangles gives 2.
        /// </summary>
        public int ElementCount { get; set; }

        public PrimitiveType PrimitiveType { get; set; }

        public BasicEffect Effect { get; set; }

        /// <summary>
        /// True when the loading parameters supplied an index buffer; it decides which draw call
        /// runs.
        /// </summary>
        public bool IsIndexed { get; private set; }

        #region IXDrawable implementation
        public int DrawOderIndex { get; set; }

        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            Effect.World = World;
            Effect.Projection = Scene.Projection2D;
            Effect.View = Scene.View2D;

            if (IsIndexed)
            {
                Scene.Game.GraphicsDevice.Indices = IndexBuffer;
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);

                // Only the first pass of the current technique is applied, after the buffers are
                // set and before the draw.
                Effect.CurrentTechnique.Passes[0].Apply();
                // Starts at index 0 with base vertex 0, covers VertexCount vertices and draws
                // ElementCount primitives.
                Scene.Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType, 0, 0, VertexCount, 0, ElementCount);
            }
            else
            {
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);

                Effect.CurrentTechnique.Passes[0].Apply();
                // Draws ElementCount primitives starting at vertex 0.
                Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType, 0, ElementCount);
            }
        }
        #endregion

        #region IXEntity implementation

        public XScene Scene { get; set; }

        /// <summary>
        /// Never assigned here, so it stays 0.
        /// </summary>
        public int InitializeOderIndex { get; private set; }
        
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                // A missing key throws, and a wrong parameter type gives null, which throws on the
                // next line; either way the error is logged and the primitive is left without
                // buffers or effect.
                XPrimitive2DLoadingParameters parameters = loadingParameters[this] as XPrimitive2DLoadingParameters;

                IsIndexed = (parameters.IndexBuffer != null);
                if (IsIndexed)
                {
                    IndexBuffer = parameters.IndexBuffer;
                }
                VertexBufferBindings = parameters.VertexBufferBindings;
                PrimitiveType = parameters.PrimitiveType;
                ElementCount = parameters.ElementCount;
                VertexCount = parameters.VertexCount;

                World = parameters.Transformation;
                if (Effect != null)
                {
                    Effect.Dispose();
                }
                Effect = new BasicEffect(scene.Game.GraphicsDevice);
                // A new effect is made on each Initialize and is drawn solid red by default.
                Effect.DiffuseColor = new Vector3(1f, 0, 0);
            }
            catch (System.Exception ex)
            {
                Dalderel.Core.Debug.XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }

        }

        public void Unload()
        {
            if (Effect != null)
            {
                Effect.Dispose();
                Effect = null;
            }
        }

        #endregion


        #region IXTransformable Members
        /// <summary>
        /// Identity until Initialize copies the parameters' transformation.
        /// </summary>
        private Matrix _world = Matrix.Identity;

        public Matrix World
        {
            get { return _world; }
            set { _world = value; }
        }
        #endregion
    }
}
