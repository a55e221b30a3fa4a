/*
 * Draws a textured cube of six square faces that stays centred on the camera, with depth testing
 * off so it writes no depth. Initialize reads an XSkyBoxLoadingParameters entry for this instance
 * and builds one unlit textured BasicEffect per face. It places each face half the size from the
 * offset along its axis and shares one two-triangle quad vertex buffer among all faces. Update
 * re-centres every face on the camera position each frame, and Draw binds the shared buffer and
 * draws the quad once per face with that face's effect. Unload disposes the effects and the vertex
 * buffers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Core.XNA;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
    public class XSkyBox : IXDrawable, IXUpdateable, IXEntity
    {
        /// <summary>
        /// Face centres relative to the box centre, set once in Initialize; Update adds the camera
        /// position to them every frame.
        /// </summary>
        Vector3 BackPosition;
        Vector3 DownPosition;
        Vector3 FrontPosition;
        Vector3 LeftPosition;
        Vector3 RightPosition;
        Vector3 UpPosition;

        public VertexBufferBinding[] VertexBufferBindings { get; private set; }
        public BasicEffect FrontEffect { get; set; }
        public BasicEffect BackEffect { get; set; }
        public BasicEffect LeftEffect { get; set; }
        public BasicEffect RightEffect { get; set; }
        public BasicEffect UpEffect { get; set; }
        public BasicEffect DownEffect { get; set; }

        public Matrix FrontWorld { get; set; }
        public Matrix BackWorld { get; set; }
        public Matrix LeftWorld { get; set; }
        public Matrix RightWorld { get; set; }
        public Matrix UpWorld { get; set; }
        public Matrix DownWorld { get; set; }

        #region IXEntity Members

        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // Needs an entry keyed by this very instance whose type is XSkyBoxLoadingParameters;
            // without one, Initialize throws and no effect or buffer is created.
            if (loadingParameters.ContainsKey(this) && loadingParameters[this] is XSkyBoxLoadingParameters)
            {
                XSkyBoxLoadingParameters loadingParameter = loadingParameters[this] as XSkyBoxLoadingParameters;

                //set effect for rendering
                FrontEffect = new BasicEffect(scene.Game.GraphicsDevice);
                // Lighting is off and diffuse is white, so the face shows its texture in its own
                // colours; the other five effects repeat this setup with their own textures.
                FrontEffect.LightingEnabled = false;
                FrontEffect.DiffuseColor = Vector3.One;
                FrontEffect.TextureEnabled = true;
                FrontEffect.Texture = loadingParameter.FrontTexture;

                BackEffect = new BasicEffect(scene.Game.GraphicsDevice);
                BackEffect.LightingEnabled = false;
                BackEffect.DiffuseColor = Vector3.One;
                BackEffect.TextureEnabled = true;
                BackEffect.Texture = loadingParameter.BackTexture;

                LeftEffect = new BasicEffect(scene.Game.GraphicsDevice);
                LeftEffect.LightingEnabled = false;
                LeftEffect.DiffuseColor = Vector3.One;
                LeftEffect.TextureEnabled = true;
                LeftEffect.Texture = loadingParameter.LeftTexture;

                RightEffect = new BasicEffect(scene.Game.GraphicsDevice);
                RightEffect.LightingEnabled = false;
                RightEffect.DiffuseColor = Vector3.One;
                RightEffect.TextureEnabled = true;
                RightEffect.Texture = loadingParameter.RightTexture;

                UpEffect = new BasicEffect(scene.Game.GraphicsDevice);
                UpEffect.LightingEnabled = false;
                UpEffect.DiffuseColor = Vector3.One;
                UpEffect.TextureEnabled = true;
                UpEffect.Texture = loadingParameter.UpTexture;

                DownEffect = new BasicEffect(scene.Game.GraphicsDevice);
                DownEffect.LightingEnabled = false;
                DownEffect.DiffuseColor = Vector3.One;
                DownEffect.TextureEnabled = true;
                DownEffect.Texture = loadingParameter.DownTexture;

                //set positions
                FrontPosition = Vector3.Forward * loadingParameter.Size / 2 + loadingParameter.Offset;
                // Like the front face above, each face centre sits half the size from the offset
                // along its axis. For Size 100 and zero offset, Front is (0,0,-50) because Forward
                // is -Z, and Back is (0,0,50).
                BackPosition = Vector3.Backward * loadingParameter.Size / 2 + loadingParameter.Offset;
                LeftPosition = Vector3.Left * loadingParameter.Size / 2 + loadingParameter.Offset;
                RightPosition = Vector3.Right * loadingParameter.Size / 2 + loadingParameter.Offset;
                UpPosition = Vector3.Up * loadingParameter.Size / 2 + loadingParameter.Offset;
                DownPosition = Vector3.Down * loadingParameter.Size / 2 + loadingParameter.Offset;

                // CreateWorld turns each face's forward vector back toward the centre; for
                // example, the front face at -Z faces Backward (+Z). The up and down faces need a
                // horizontal up vector because Up is parallel to their forward direction.
                FrontWorld = Matrix.CreateWorld(FrontPosition, Vector3.Backward, Vector3.Up);
                BackWorld = Matrix.CreateWorld(BackPosition, Vector3.Forward, Vector3.Up);
                LeftWorld = Matrix.CreateWorld(LeftPosition, Vector3.Right, Vector3.Up);
                RightWorld = Matrix.CreateWorld(RightPosition, Vector3.Left, Vector3.Up);
                UpWorld = Matrix.CreateWorld(UpPosition, Vector3.Down, Vector3.Left);
                DownWorld = Matrix.CreateWorld(DownPosition, Vector3.Up, Vector3.Right);

                // The effects take the initial world matrices here; Update replaces them every
                // frame with camera-centred ones.
                FrontEffect.World = FrontWorld;
                BackEffect.World = BackWorld;
                LeftEffect.World = LeftWorld;
                RightEffect.World = RightWorld;
                UpEffect.World = UpWorld;
                DownEffect.World = DownWorld;

                //set vertices for rendering
                GraphicsDevice device = scene.Game.GraphicsDevice;

                // Two triangles covering a square of side Size, centred on the origin in the XY
                // plane, with s = Size/2. They share the corners (s,s) and (-s,-s), and each
                // face's world matrix moves and turns this one quad.
                var vertices = new Vector3[]
                            {
                                new Vector3(-loadingParameter.Size / 2, -loadingParameter.Size / 2, 0),
                                new Vector3(loadingParameter.Size / 2, -loadingParameter.Size / 2, 0),
                                new Vector3(loadingParameter.Size / 2, loadingParameter.Size / 2, 0),
                                new Vector3(loadingParameter.Size / 2, loadingParameter.Size / 2, 0),
                                new Vector3(-loadingParameter.Size / 2, loadingParameter.Size / 2, 0),
                                new Vector3(-loadingParameter.Size / 2, -loadingParameter.Size /2 , 0),
                            };

                // Texture coordinates pair one to one with the vertices above. u runs from 1 at x
                // = -s to 0 at x = +s, so the image is mirrored along the quad's local X axis. v
                // runs from 1 at the bottom to 0 at the top.
                var textureCoordinates = new Vector2[]
                            {
                                new Vector2(1, 1),
                                new Vector2(0, 1),
                                new Vector2(0, 0),
                                new Vector2(0, 0),
                                new Vector2(1, 0),
                                new Vector2(1, 1),
                            };




                // All six faces draw from these bindings, which is why every DrawPrimitives call
                // in Draw starts at vertex 0 with two primitives.
                VertexBufferBindings = XMeshBuilder.GetVertexBufferBindings(device, vertices, textureCoordinates);

            }
            else
                throw new Exception("no or invalid loading parameters");
        }

        public void Unload()
        {
            // The null checks let Unload run even when Initialize threw before creating some
            // effects or the buffer.
            foreach (BasicEffect effect in new[] { FrontEffect, BackEffect, LeftEffect, RightEffect, UpEffect, DownEffect })
                if (effect != null)
                    effect.Dispose();

            if (VertexBufferBindings != null)
                foreach (VertexBufferBinding binding in VertexBufferBindings)
                    if (binding.VertexBuffer != null)
                        binding.VertexBuffer.Dispose();
        }

        #endregion

        #region IXDrawable Members

        public int DrawOderIndex { get; set; }
        public bool Visible { get { return _visible; } set { _visible = value; } }
        bool _visible = true;

        public void Draw(GameTime gameTime)
        {
            // The faces neither test nor write depth. Anything drawn after the box is not blocked
            // by it, while anything drawn before it is painted over. The default state is restored
            // once all six faces are drawn.
            Scene.Game.GraphicsDevice.DepthStencilState = DepthStencilState.None;

            Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);

            FrontEffect.Projection = Scene.Camera.Projection;
            // The camera's World property serves as the view matrix; every face shares the same
            // projection and view, and only the world matrix set in Update differs.
            FrontEffect.View = Scene.Camera.World;
            FrontEffect.CurrentTechnique.Passes[0].Apply();
            // Draws the shared quad's two triangles (six vertices from index 0) with the pass just
            // applied.
            Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            BackEffect.Projection = Scene.Camera.Projection;
            BackEffect.View = Scene.Camera.World;
            BackEffect.CurrentTechnique.Passes[0].Apply();
            Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            LeftEffect.Projection = Scene.Camera.Projection;
            LeftEffect.View = Scene.Camera.World;
            LeftEffect.CurrentTechnique.Passes[0].Apply();
            Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            RightEffect.Projection = Scene.Camera.Projection;
            RightEffect.View = Scene.Camera.World;
            RightEffect.CurrentTechnique.Passes[0].Apply();
            Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            UpEffect.Projection = Scene.Camera.Projection;
            UpEffect.View = Scene.Camera.World;
            UpEffect.CurrentTechnique.Passes[0].Apply();
            Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            DownEffect.Projection = Scene.Camera.Projection;
            DownEffect.View = Scene.Camera.World;
            DownEffect.CurrentTechnique.Passes[0].Apply();
            Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            Scene.Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        #endregion

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }
        public bool Active { get { return _active; } set { _active = value; } }
        bool _active = true;
        public bool ForceUpdate { get { return _forceUpdate; } set { _forceUpdate = value; } }
        bool _forceUpdate = true;

        public void Update(GameTime gameTime)
        {
            // Adding the camera position keeps the box centred on the camera, so moving never
            // brings a face closer. Camera rotation is not applied, so turning still reveals
            // different faces.
            FrontWorld = Matrix.CreateWorld(Scene.Camera.Position + FrontPosition, Vector3.Backward, Vector3.Up);
            BackWorld = Matrix.CreateWorld(Scene.Camera.Position + BackPosition, Vector3.Forward, Vector3.Up);
            LeftWorld = Matrix.CreateWorld(Scene.Camera.Position + LeftPosition, Vector3.Right, Vector3.Up);
            RightWorld = Matrix.CreateWorld(Scene.Camera.Position + RightPosition, Vector3.Left, Vector3.Up);
            UpWorld = Matrix.CreateWorld(Scene.Camera.Position + UpPosition, Vector3.Down, Vector3.Right);
            DownWorld = Matrix.CreateWorld(Scene.Camera.Position + DownPosition, Vector3.Up, Vector3.Left);

            FrontEffect.World = FrontWorld;
            BackEffect.World = BackWorld;
            LeftEffect.World = LeftWorld;
            RightEffect.World = RightWorld;
            UpEffect.World = UpWorld;
            DownEffect.World = DownWorld;
        }

        #endregion
    }
}
