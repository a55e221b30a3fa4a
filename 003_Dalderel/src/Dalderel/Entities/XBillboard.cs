/*
 * A textured quad at Position that turns to face the camera, or only about ConstraintAxis when
 * UseConstraints is set. It draws with the alpha-test effect and the size that its
 * XBillboardLoadingParameters give. With occlusion testing on, it is not drawn while a physics
 * body lies between it and the camera (bodies within its own size are not counted).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BEPUphysics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities.ScreenSpace;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
    public class XBillboard : IXDrawable, IXTranslationable
    {
        /// <summary>
        /// A unit quad centred on the origin in the XY plane, ordered as a two-triangle strip.
        /// Texture v runs downward, so the top edge at y 0.5 maps to v 0, and the world matrix
        /// scales the quad to Width by Height.
        /// </summary>
        private static readonly VertexPositionTexture[] Quad =
            {
                new VertexPositionTexture(new Vector3(-0.5f, 0.5f, 0), new Vector2(0, 0)),
                new VertexPositionTexture(new Vector3(0.5f, 0.5f, 0), new Vector2(1, 0)),
                new VertexPositionTexture(new Vector3(-0.5f, -0.5f, 0), new Vector2(0, 1)),
                new VertexPositionTexture(new Vector3(0.5f, -0.5f, 0), new Vector2(1, 1)),
            };

        private bool _visible = true;
        /// <summary>
        /// These are the states used while drawing. Draw then resets the device to opaque blending,
        /// default depth and counter-clockwise culling, not to what it held before.
        /// </summary>
        private BlendState _blendState = BlendState.AlphaBlend;
        private DepthStencilState _depthStencilState = DepthStencilState.Default;

        public AlphaTestEffect Effect { get; set; }
        public Vector3 Position { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public Vector3 ConstraintAxis { get; set; }
        public bool UseConstraints { get; set; }
        public OcclusionTestState OcclusionTesting { get; set; }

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

        #region IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
            // The cast needs an entry for this entity of type XBillboardLoadingParameters: a
            // missing key throws KeyNotFoundException, and another type throws
            // InvalidCastException.
            var parameters = (XBillboardLoadingParameters)loadingParameters[this];
            Effect = parameters.Effect;
            Width = parameters.Width;
            Height = parameters.Height;
        }

        public void Unload()
        {
        }

        #endregion

        #region IXDrawable Members

        public int DrawOderIndex { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            // A billboard without an effect is skipped before any occlusion ray is cast.
            if (Effect == null || IsOccluded())
                return;

            var camera = Scene.Camera;
            // With constraints the quad turns only about ConstraintAxis. Otherwise it faces the
            // camera fully, using the camera's Up to keep the quad upright on screen.
            Matrix world = UseConstraints
                               ? Matrix.CreateConstrainedBillboard(Position, camera.Position, ConstraintAxis, camera.Forward, null)
                               : Matrix.CreateBillboard(Position, camera.Position, camera.Up, camera.Forward);
            // Scaling comes first, in the quad's own plane, so Width 4 and Height 2 give a quad 4
            // wide and 2 high however the billboard turns.
            Effect.World = Matrix.CreateScale(Width, Height, 1) * world;
            Effect.View = camera.World;
            Effect.Projection = camera.Projection;

            var device = Scene.Game.GraphicsDevice;
            device.BlendState = BlendState;
            device.DepthStencilState = DepthStencilState;
            // Culling is off, so the quad draws whichever way its triangles wind after the
            // billboard turn.
            device.RasterizerState = RasterizerState.CullNone;
            foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Four vertices in a triangle strip give the two triangles of the quad.
                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, Quad, 0, 2);
            }
            // The fixed states are restored for whatever draws next.
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }

        #endregion

        private bool IsOccluded()
        {
            // Any state other than None turns the test on.
            if (OcclusionTesting == OcclusionTestState.None)
                return false;

            var toBillboard = Position - Scene.Camera.Position;
            // Subtracting the larger of Width and Height stops the ray short of the billboard's
            // own extent. At 20 units away with Width 4 and Height 2, the ray length is 16.
            var distance = toBillboard.Length() - Math.Max(Width, Height);
            RayCastResult result;
            // When the camera is within that size, distance is at most zero and the billboard
            // counts as visible. The filter accepts every entry, so any body the ray hits hides
            // it.
            return distance > 0 && Scene.Space.RayCast(new Ray(Scene.Camera.Position, toBillboard), distance, x => true, out result);
        }
    }
}
