/*
 * Draws line segments from a GPU vertex buffer in one flat color, with optional fog, using a
 * BasicEffect. Initialize reads this entity's XLineLoadingParameters from the shared dictionary,
 * creates a position-only buffer with room for MaxElementCount vertices and sets up the effect.
 * The color and fog properties then read and write the effect directly, so they need a successful
 * Initialize first. Draw binds the camera matrices and renders ElementCount segments, and Unload
 * releases the buffer and effect.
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
	public class XLine : IXDrawable
	{
		#region Declarations

		private BasicEffect                      _effect;
		private int                              _elementCount;
		private VertexBuffer                     _vertexBuffer;
		private bool                             _visible;

		#endregion

		#region Properties

		public VertexBuffer VertexBuffer
		{
			get
			{
				return _vertexBuffer;
			}
		}
		public Vector3 Color
		{
			get
			{
				return _effect.DiffuseColor;
			}
			set
			{
				_effect.DiffuseColor = value;
			}
		}

		public Vector3 FogColor
		{
			get
			{
				return _effect.FogColor;
			}
			set
			{
				_effect.FogColor = value;
			}
		}

		public bool FogEnabled
		{
			get
			{
				return _effect.FogEnabled;
			}
			set
			{
				_effect.FogEnabled = value;
			}
		}

		public float FogStart
		{
			get
			{
				return _effect.FogStart;
			}
			set
			{
				_effect.FogStart = value;
			}
		}

		public float FogEnd
		{
			get
			{
				return _effect.FogEnd;
			}
			set
			{
				_effect.FogEnd = value;
			}
		}

		/// <summary>
		/// ElementCount counts line segments, not vertices: Draw passes it as the primitive count
		/// of a line list, so 3 segments read 6 vertices. Setting it also sets Visible, which
		/// becomes true only for a count above zero.
		/// </summary>
		public int ElementCount
		{
			get
			{
				return _elementCount;
			}
			set
			{
				_elementCount = value;
                _visible = _elementCount > 0;
			}
		}

		#endregion

		#region IXDrawable and IXEntity Members

	    public XScene Scene
		{
			get;
			set;
		}
		public int InitializeOderIndex
		{
			get;
			set;
		}

		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			try
			{
				// A missing entry for this instance or one of another type throws here, and the
				// catch below handles it.
				XLineLoadingParameters parameters = (XLineLoadingParameters)loadingParameters[this];
				VertexDeclaration _vertexDeclaration = new VertexDeclaration
				(
					new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0)
				);

				// Either kind of buffer holds MaxElementCount vertices and starts empty. Nothing
				// in this class writes vertices into it; the VertexBuffer property exposes it.
				_vertexBuffer = (parameters.Dynamic) ? new DynamicVertexBuffer(scene.Game.GraphicsDevice, _vertexDeclaration, parameters.MaxElementCount, BufferUsage.WriteOnly) :
																new VertexBuffer(scene.Game.GraphicsDevice, _vertexDeclaration, parameters.MaxElementCount, BufferUsage.WriteOnly);

				_effect = new BasicEffect(scene.Game.GraphicsDevice);
				_effect.DiffuseColor = parameters.Color;
				_effect.FogEnabled = parameters.FogEnabled;
				_effect.FogColor = parameters.FogColor;
				_effect.FogStart = parameters.FogStart;
				_effect.FogEnd = parameters.FogEnd;
				_effect.LightingEnabled = false;
				_effect.VertexColorEnabled = false;
				_effect.World = Matrix.Identity;
			}
			catch (Exception e)
			{
				XConsole.GetConsoleInstance().WriteLine(e.Message, Microsoft.Xna.Framework.Color.Red);
			}
		}

        public void Unload()
        {
			// These null checks cover an Initialize that failed before it created these objects.
			if (_vertexBuffer != null)
				_vertexBuffer.Dispose();
			if (_effect != null)
				_effect.Dispose();
        }

        public int DrawOderIndex
		{
			get;
			set;
		}

		public void Draw(GameTime gameTime)
		{
			_effect.Projection = Scene.Camera.Projection;
			_effect.View = Scene.Camera.World;
			_effect.CurrentTechnique.Passes[0].Apply();
			Scene.Game.GraphicsDevice.SetVertexBuffer(_vertexBuffer);
			Scene.Game.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, ElementCount);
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

		#endregion
	}
}
