/*
 * Fixed-orientation camera for one cube face: forward and up are set once at construction, and
 * every Position assignment rebuilds the view matrix that World returns. Projection, aspect, up
 * and forward cannot be changed through the interface; their setters throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Camera;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace WelmeVia.BETA.Environment
{
	internal class XEnvironmentCamera : IXCamera
	{
		/// <summary>
		/// A 90-degree, square-aspect perspective shared by every instance, with near plane 0.01
		/// and far plane 1000.
		/// </summary>
		private static readonly Matrix _projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(90), 1, .01f, 1000);
		private readonly Vector3 _forward;
		private readonly Vector3 _up;
		private Vector3 _position;
		private Matrix _world;

		internal XEnvironmentCamera(Vector3 forward, Vector3 up) { _forward = forward; _up = up; }

		#region IXCamera Members

		public Matrix World
		{
			get { return _world; }
			set { }
		}

		public Matrix Projection
		{
			get { return _projection; }
			set { throw new NotSupportedException(); }
		}

		public float Aspect
		{
			get { return 1f; }
			set { throw new NotSupportedException(); }
		}

		public float VerticalFieldOfView
		{
			get { return MathHelper.ToRadians(90f); }
			set { throw new NotSupportedException(); }
		}

		public Vector3 Position
		{
			get { return _position; }
			// Example: on a camera built with forward Left and up Up, position (0,2,0) gives a
			// view from (0,2,0) toward (-1,2,0).
			set { _position = value; _world = Matrix.CreateLookAt(_position, _position + _forward, _up); }
		}

		public Vector3 Up
		{
			get { return _up; }
			set { throw new NotSupportedException(); }
		}

		public Vector3 Forward
		{
			get { return _forward; }
			set { throw new NotSupportedException(); }
		}

		public Vector3 Velocity
		{
			// Always zero; the camera has no motion of its own.
			get { return Vector3.Zero; }
			set { throw new NotSupportedException(); }
		}

		public void Update(GameTime gameTime) { }

		#endregion

		#region IXEntity Members

		public XScene Scene { get; set; }
		public int InitializeOderIndex { get; private set; }

		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			try
			{
				Scene = scene;
				// Goes through the Position setter so World holds a valid view matrix at the
				// origin.
				Position = Vector3.Zero;
			}
			catch (Exception e)
			{
				XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
			}
		}

		public void Unload() {}

		#endregion
	}
}
