/*
 * Sets up cube-map capture around one point: six fixed-direction cameras, one per world axis, and
 * a cube render target whose face size and mip setting come from an XEnvironmentRendererParameters
 * entry keyed by this renderer. Initialize must run first because it creates the cameras that the
 * Position setter writes to. It reports any failure to the console instead of throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Dalderel.Camera;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace WelmeVia.BETA.Environment
{
	public class XEnvironmentRenderer : IXDrawable
	{
		private XEnvironmentCamera _cameraBackward;
		private XEnvironmentCamera _cameraDown;
		private XEnvironmentCamera _cameraForward;
		private XEnvironmentCamera _cameraLeft;
		private XEnvironmentCamera _cameraRight;
		private XEnvironmentCamera _cameraUp;
		private Vector3 _position;
		private bool _visible = true;

		private static Matrix _projection;

		public RenderTargetCube EnvironmentMap { get; protected set; }

		public Vector3 Position
		{
			get { return _position; }
			set
			{
				// The field is stored first and the six look-at matrices are then built from it.
				// The setter dereferences every camera, so it must not run before Initialize has
				// created them.
				_position = value;
				_cameraUp.World = Matrix.CreateLookAt(_position, _position + Vector3.Up, Vector3.Right);
				_cameraDown.World = Matrix.CreateLookAt(_position, _position + Vector3.Down, Vector3.Right);
				_cameraForward.World = Matrix.CreateLookAt(_position, _position + Vector3.Forward, Vector3.Up);
				_cameraBackward.World = Matrix.CreateLookAt(_position, _position + Vector3.Backward, Vector3.Up);
				_cameraLeft.World = Matrix.CreateLookAt(_position, _position + Vector3.Left, Vector3.Up);
				_cameraRight.World = Matrix.CreateLookAt(_position, _position + Vector3.Right, Vector3.Up);
			}
		}

		#region IXDrawable Members

		/// <summary>
		/// Gets or sets the scene.
		/// </summary>
		public XScene Scene { get; set; }

		public int InitializeOderIndex { get; private set; }

		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			try
			{
				Scene = scene;
				_projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60), 1, .01f, 1000);
				// The Up and Down cameras take Right as their up vector because a look-at basis
				// needs an up vector that is not parallel to the view direction.
				_cameraUp = new XEnvironmentCamera(Vector3.Up, Vector3.Right);
				_cameraDown = new XEnvironmentCamera(Vector3.Down, Vector3.Right);
				_cameraForward = new XEnvironmentCamera(Vector3.Forward, Vector3.Up);
				_cameraBackward = new XEnvironmentCamera(Vector3.Backward, Vector3.Up);
				_cameraLeft = new XEnvironmentCamera(Vector3.Left, Vector3.Up);
				_cameraRight = new XEnvironmentCamera(Vector3.Right, Vector3.Up);
				// Runs the Position setter, so it has to follow the six camera constructions
				// above.
				Position = Vector3.Zero;
				// If the dictionary has no entry for this renderer, or the entry is not an
				// XEnvironmentRendererParameters, the lookup or the cast throws. The catch below
				// then logs the message in red and EnvironmentMap stays null.
				EnvironmentMap = new RenderTargetCube(scene.Game.GraphicsDevice, ((loadingParameters[this] as XEnvironmentRendererParameters).Size), (loadingParameters[this] as XEnvironmentRendererParameters).MipMap, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
			}
			catch (Exception e)
			{
				XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
			}
		}

		public void Unload()
		{
			if (EnvironmentMap != null)
			{
				EnvironmentMap.Dispose();
				EnvironmentMap = null;
			}
		}

		public int DrawOderIndex { get; set; }

		public void Draw(GameTime gameTime) {}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
		#endregion
	}

	public class XEnvironmentRendererParameters : IXLoadingParameters
	{
		#region IXLoadingParameters Members

		/// <summary>
		/// Edge length in pixels of each of the six cube faces.
		/// </summary>
		public int Size { get; set; }
		public bool MipMap { get; set; }

		public void Initialize(XScene scene) { }

		public XContentManager ContentManager { get; set; }

		#endregion

		#region IDisposable Members

		public void Dispose() { }

		#endregion
	}
}
