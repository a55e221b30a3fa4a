/*
 * Draws line segments from a CPU-side vertex array on each call, with no vertex buffer. Initialize
 * makes its own red BasicEffect unless this instance's loading parameters are a continuous-line
 * parameter object. In that case it uses that object's effect, and _ownsEffect tells Unload not to
 * dispose it. The SetVertices overloads replace the array and set PrimitiveCount to half its
 * length, which Draw uses as the segment count.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
	public class XSingleLines : IXDrawable
	{
		#region Declarations

		private bool _visible = true;
		/// <summary>
		/// True only while Effect was created here, because a shared effect belongs to the
		/// parameters object.
		/// </summary>
		private bool _ownsEffect;
		public BasicEffect Effect;
		public int PrimitiveCount;
		public VertexPositionColor[] VertexData;
		#endregion

		#region IXDrawable Members

		public XScene Scene
		{
			get;
			set;
		}

		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			try
			{
				Effect = new BasicEffect(scene.Game.GraphicsDevice);
				_ownsEffect = true;
				Effect.LightingEnabled = false;
				Effect.DiffuseColor = new Vector3(1f, 0, 0);
				if (loadingParameters.ContainsKey(this) && (loadingParameters[this]) is WelmeVia.BETA.XContiniousLineLoadingParameters)
				{
					Effect.Dispose();
					_ownsEffect = false;
					Effect = (BasicEffect)(loadingParameters[this] as WelmeVia.BETA.XContiniousLineLoadingParameters).Effect;
				}
                // Vertex colors in VertexData are ignored, including for a shared effect, so every
                // segment takes the effect's diffuse color.
                Effect.VertexColorEnabled = false;
				Effect.World = Matrix.Identity;
			}
			catch (Exception e)
			{
				XConsole.GetConsoleInstance().WriteLine(e.Message, Microsoft.Xna.Framework.Color.Red);
			}
		}

		public void Unload()
		{
			if (_ownsEffect && Effect != null)
			{
				Effect.Dispose();
				_ownsEffect = false;
			}
		}

		public void Draw(GameTime gameTime)
		{
			// Nothing is drawn until a SetVertices call supplies at least two vertices.
			if (PrimitiveCount > 0)
			{
				Effect.Projection = Scene.Camera.Projection;
				Effect.View = Scene.Camera.World;
				Effect.CurrentTechnique.Passes[0].Apply();
				Scene.Game.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, VertexData, 0, PrimitiveCount);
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

		public int DrawOderIndex
		{
			get;
			set;
		}

		public int InitializeOderIndex
		{
			get;
			set;
		}
		#endregion

		public void SetVertices(VertexPositionColor[] vertices)
		{
			VertexData = vertices;
			// An odd count leaves the last vertex unused; for example, 5 vertices give 2 segments.
			PrimitiveCount = VertexData.Length / 2;
		}

		public void SetVertices(List<VertexPositionColor> vertices)
		{
			VertexData = new VertexPositionColor[vertices.Count];
			for (int i = 0; i < vertices.Count; i++)
			{
				VertexData[i] = vertices[i];
			}
			PrimitiveCount = VertexData.Length / 2;
		}

		public void SetVertices(List<Vector3> vertices)
		{
			VertexData = new VertexPositionColor[vertices.Count];
			for (int i = 0; i < vertices.Count; i++)
			{
				VertexData[i].Position = vertices[i];
			}
			PrimitiveCount = VertexData.Length / 2;
		}
	}
}
