/*
 * Wraps a DPSF 3D billboard particle system as a drawable entity. Initialize creates it as a
 * SnowParticleSystem and auto-initializes it with the game's graphics device and content manager.
 * Each Draw then feeds in the current camera, advances the simulation by the frame's elapsed
 * seconds and renders it, so the particles only move while Draw is being called. Unload destroys
 * the system.
 */
using System;
using System.Collections.Generic;
using DPSF;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using WelmeVia.Debug;

namespace WelmeVia.Particles
{
	public class XParticleSystemEntity : IXDrawable
	{
		private bool _visible = true;

		public XParticleSystemEntity()
		{
			DrawOderIndex = 1000;
		}

		public DefaultSprite3DBillboardParticleSystem ParticleSystem { get; private set; }

		#region IInitializable Members

		/// <summary>
		/// Gets a value indicating whether this instance is initialized. <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is initialized; otherwise, <c>false</c>.
		/// </value>
		public bool IsInitialized { get; private set; }

		/// <summary>
		/// Initializes the XParticleSystemEntity instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		/// <param name="scene">The scene.</param>
		/// <param name="loadingParameters">The loading parameters.</param>
		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			if (IsInitialized)
			{
				// Thrown outside the try, so a second Initialize reaches the caller.
				throw new XAlreadyInitializedException(this);
			}
			try
			{
				Scene = scene;

				ParticleSystem = new SnowParticleSystem(scene.Game);
				ParticleSystem.AutoInitialize(scene.Game.GraphicsDevice, scene.Content, null);

				// Set only after creation and auto-initialization both succeed. Draw and Unload
				// dereference ParticleSystem, so they need a successful Initialize first.
				IsInitialized = true;
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("Particle system initialization failed.", e);
			}
		}

		/// <summary>
		/// Unloads the XParticleSystemEntity instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public void Unload()
		{
			ParticleSystem.Destroy();
		}

		#endregion

		#region IXDrawable Members

		/// <summary>
		/// Draws the particle system <see cref="IXDrawable"/>.<see cref="IXDrawable"/>.
		/// </summary>
		/// <param name="gameTime">A GameTime object that holds timebased game information.</param>
		public void Draw(GameTime gameTime)
		{
			// Camera.World goes into the view slot; XEnvironmentCamera, for one, keeps its look-at
			// matrix in World. An identity world matrix leaves particle positions in world space.
			ParticleSystem.SetWorldViewProjectionMatrices(Matrix.Identity, Scene.Camera.World, Scene.Camera.Projection);

			// Camera data is set before Update so this frame's update and draw both use the
			// current camera.
			ParticleSystem.CameraPosition = Scene.Camera.Position;
			
			ParticleSystem.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

			ParticleSystem.Draw();
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
		#endregion

		#region IXEntity Members

		/// <summary>
		/// Gets the scene.
		/// </summary>
		public XScene Scene { get; set; }

		/// <summary>
		/// Gets the init order index <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public int InitializeOderIndex { get; set; }

		#endregion

		public int DrawOderIndex { get; set; }
	}
}
