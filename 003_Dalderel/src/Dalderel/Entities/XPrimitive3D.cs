/*
 * XPrimitive3D draws one mesh from vertex buffers and an optional index buffer. Initialize copies
 * buffers, counts, primitive type and world transform from the loading parameters stored under
 * this entity, then creates a BasicEffect with red diffuse colour. Draw needs Scene to be assigned
 * separately and renders with the scene camera's matrices. Unload disposes the effect, which makes
 * later Draw calls return early.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.Core;
using Microsoft.Xna.Framework;
using Dalderel.Core.Debug;

namespace Dalderel.Entities {
	public class XPrimitive3D : IXTransformable {
		#region creation

		public XPrimitive3D() {
		}

		#endregion

		#region properties
		public VertexBufferBinding[] VertexBufferBindings { get; protected set; }

		public IndexBuffer IndexBuffer { get; protected set; }

		public int VertexCount {
			get;
			set;
		}

		public int ElementCount {
			get;
			set;
		}

		public PrimitiveType PrimitiveType { get; set; }

		public BasicEffect Effect { get; set; }

		public bool IsIndexed { get; private set; }

		#endregion

		#region XDrawable members
		bool _visible = true;
		public int DrawOderIndex { get; set; }
		public bool Visible {
			get { return _visible; }
			set { _visible = value; }
		}

		public void Draw(GameTime gameTime) {
			// Effect is null before a successful Initialize and after Unload, so nothing is drawn
			// then.
			if (Effect == null) return;
			Effect.World = World;
			Effect.Projection = Scene.Camera.Projection;
			// The camera's World matrix is used directly as the view matrix.
			Effect.View = Scene.Camera.World;

			if (IsIndexed){
				Scene.Game.GraphicsDevice.Indices = IndexBuffer;
				
				Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
				Effect.CurrentTechnique.Passes[0].Apply();
				// ElementCount is a primitive count, not an index count: 12 triangles in a
				// TriangleList read 36 indices.
				Scene.Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType, 0, 0, VertexCount, 0, ElementCount);
			}
			else{
				Scene.Game.GraphicsDevice.SetVertexBuffers(VertexBufferBindings);
				Effect.CurrentTechnique.Passes[0].Apply();
				Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType, 0, ElementCount);
			}
		}
		#endregion

		#region XEntity members
		public XScene Scene { get; set; }

		public int InitializeOderIndex { get; private set; }

		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters) {
			try{
			// A missing key throws, and a wrong parameter type yields null and throws on the next
			// line; both are only logged in red, leaving Effect null.
			XPrimitive3DLoadingParameters xpl3DLP = loadingParameters[this] as XPrimitive3DLoadingParameters;
				// A null index buffer selects the DrawPrimitives path in Draw.
				IsIndexed = xpl3DLP.IndexBuffer != null;
				if (IsIndexed) {
					IndexBuffer = xpl3DLP.IndexBuffer;
				}
				VertexBufferBindings = xpl3DLP.VertexBufferBindings;
				PrimitiveType = xpl3DLP.PrimitiveType;
				ElementCount = xpl3DLP.ElementCount;
				VertexCount = xpl3DLP.VertexCount;
				World = xpl3DLP.Transformation;
				Effect = new BasicEffect(scene.Game.GraphicsDevice);
				Effect.DiffuseColor = new Vector3(1, 0, 0);
			}
			catch (Exception ex) {

				XConsole.GetConsoleInstance().WriteLine(ex.Message, Microsoft.Xna.Framework.Color.Red);
			}
		}

		public void Unload() {
			if (Effect != null) {
				Effect.Dispose();
				Effect = null;
			}
		}

		#endregion

		#region XTransformable members

		Matrix _world = Matrix.Identity;
		public Matrix World {
			get { return _world; }
			set { _world = value; }
		}

		#endregion
	}
}
