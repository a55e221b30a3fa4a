/*
 * Draws a shape from caller-supplied vertex buffers, and optionally an index buffer, as a 2D
 * control, using a BasicEffect with the scene's 2D view and projection. Initialize copies the
 * buffers, primitive type and counts from the XPrimitive2DLoadingParameters keyed to this control
 * and creates the effect, so it must run before any Draw. The Position setter caches a translation
 * matrix that Draw(GameTime) and Draw() use. Draw(Vector2) instead builds its own matrix from
 * Position plus an offset. The Color setter pushes the colour into the effect once the effect
 * exists.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Controls
{
    public class XFramePolygonControl : Core.XFrameControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the VertexBuffer.
        /// </summary>
        /// <value>The VertexBuffer.</value>
        public VertexBufferBinding[] VertexBufferBindings { get; protected set; }

        /// <summary>
        /// The IndexBuffers.
        /// </summary>
        public IndexBuffer IndexBuffer { get; protected set; }

        /// <summary>
        /// The the count of vertices in the buffer.
        /// </summary>
        public int VertexCount { get; set; }

        /// <summary>
        /// The the count of elements to draw, must be less or equal the vertex count.
        /// </summary>
        public int ElementCount { get; set; }

        /// <summary>
        /// Gets or sets the type of the primitive (lines, listtrianglelist etc...).
        /// </summary>
        /// <value>The type of the primitive.</value>
        public PrimitiveType PrimitiveType { get; set; }

        /// <summary>
        /// The effect used to draw the buffer.
        /// </summary>
        public BasicEffect Effect { get; set; }

        /// <summary>
        /// Returns wether a indexbuffer is set or not.
        /// </summary>
        public bool IsIndexed { get; private set; }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Y is negated when building the translation, so a Position of (100, 50) becomes a
                // world translation of (100, -50, 0).
                _world = Matrix.CreateTranslation(value.X, -value.Y, 0);
                base.Position = value;
            }
        }

        public override Color Color
        {
            get
            {
                return base.Color;
            }
            set
            {
                // Before Initialize creates the effect, the colour is only stored in the base and
                // is not applied to any effect.
                if (Effect != null)
                {
                    // Colour channels are bytes, so dividing by 255 maps them to 0..1; for example
                    // R=255, G=128, B=0, A=128 gives a diffuse of about (1, 0.5, 0) and an alpha
                    // of about 0.5.
                    Effect.DiffuseColor = new Vector3(value.R, value.G, value.B) / 255f;
                    Effect.Alpha = value.A / 255f;
                }

                base.Color = value;
            }
        } 

        #endregion

        #region IXSurface

        public override void UpdateBoundingBox()
        {
        }

        #endregion

        #region IXGameEntity

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                // Any failure here, such as no entry for this control or parameters of another
                // type, is logged to the console and the rest of the block is skipped, but
                // base.Initialize still runs.
                XPrimitive2DLoadingParameters parameters = (loadingParameters[this] as XPrimitive2DLoadingParameters);

                IsIndexed = parameters.IndexBuffer != null;

                if (IsIndexed)
                {
                    IndexBuffer = parameters.IndexBuffer;
                }

                VertexBufferBindings = parameters.VertexBufferBindings;
                PrimitiveType = parameters.PrimitiveType;
                // ElementCount is passed as the primitive count of the draw call: two triangles in
                // a TriangleList need ElementCount 2, with six indices over a VertexCount of 4.
                ElementCount = parameters.ElementCount;
                VertexCount = parameters.VertexCount;
                Effect = new BasicEffect(scene.Game.GraphicsDevice);
                // Red is the diffuse colour until the stored Color is applied just below.
                Effect.DiffuseColor = new Vector3(1f, 0f, 0f);
                Color = base.Color;
            }
            catch (System.Exception ex)
            {
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }

            base.Initialize(scene, loadingParameters);
        }

        #region IXDrawable

        public override void Draw(GameTime gameTime)
        {
            // The rasterizer state is changed on the shared device and left in place for whatever
            // draws next.
            Scene.Game.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;
            Effect.World = _world;
            Effect.Projection = Scene.Projection2D;
            Effect.View = Scene.View2D;

            if (IsIndexed)
            {
                Scene.Game.GraphicsDevice.Indices = IndexBuffer;
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
                // Indices and vertex buffers are bound and the pass is applied before the draw
                // call, so the draw uses this control's geometry and current effect parameters.
                Effect.CurrentTechnique.Passes[0].Apply();
                Scene.Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType, 0, 0, VertexCount, 0, ElementCount);
            }
            else
            {
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
                Effect.CurrentTechnique.Passes[0].Apply();
                Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType, 0, ElementCount);
            }
        }

        public override void Draw(Vector2 offset)
        {
            Scene.Game.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;
            // Translates by Position plus offset with Y negated: Position (10, 20) and offset (5,
            // 5) give (15, -25, 0).
            Effect.World = Matrix.CreateTranslation(Position.X + offset.X, -Position.Y - offset.Y, 0);
            Effect.Projection = Scene.Projection2D;
            Effect.View = Scene.View2D;

            if (IsIndexed)
            {
                Scene.Game.GraphicsDevice.Indices = IndexBuffer;
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
                Effect.CurrentTechnique.Passes[0].Apply();
                Scene.Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType, 0, 0, VertexCount, 0, ElementCount);
            }
            else
            {
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
                Effect.CurrentTechnique.Passes[0].Apply();
                Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType, 0, ElementCount);
            }
        }

        public override void Draw()
        {
            Scene.Game.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;
            Effect.World = _world;
            Effect.Projection = Scene.Projection2D;
            Effect.View = Scene.View2D;

            if (IsIndexed)
            {
                Scene.Game.GraphicsDevice.Indices = IndexBuffer;
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
                Effect.CurrentTechnique.Passes[0].Apply();
                Scene.Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType, 0, 0, VertexCount, 0, ElementCount);
            }
            else
            {
                Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
                Effect.CurrentTechnique.Passes[0].Apply();
                Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType, 0, ElementCount);
            }
        }

        #endregion
    

        #endregion

        /// <summary>
        /// Translation cached by the Position setter; it stays identity until Position is first
        /// set.
        /// </summary>
        private Matrix _world = Matrix.Identity;
    }
}
