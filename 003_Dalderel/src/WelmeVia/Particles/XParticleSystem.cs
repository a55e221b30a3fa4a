/*
 * Combines a DPSF textured-quad particle system with the engine's updateable and drawable
 * interfaces, so one object can be handed both to the scene and to DPSF. Initialize only records
 * the scene, and the flags and order indices are plain auto-properties.
 */
using System;
using System.Collections.Generic;
using DPSF;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace WelmeVia.Particles
{
	public class XParticleSystem : DPSFDefaultTexturedQuadParticleSystem<DefaultTexturedQuadParticle, DefaultTexturedQuadParticleVertex>, IXUpdateable, IXDrawable
	{
		/// <summary>
		/// Initializes a new instance of the XParticleSystem class.
		/// </summary>
		/// <param name="game">The game.</param>
		public XParticleSystem(XGame game) : base(game) {}

		#region IFlaggable Members

		public int DrawOderIndex { get; set; }

		public void Draw(GameTime gameTime) { }

		/// <summary>
		/// Auto-property, so it is false until set, unlike the entities here that default Visible
		/// to true.
		/// </summary>
		public bool Visible { get; set; }

		#endregion

		#region IInitializable Members

		/// <summary>
		/// Gets the scene.
		/// </summary>
		public XScene Scene { get; set; }

		/// <summary>
		/// Gets the init oder index <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public int InitializeOderIndex { get; private set; }

		/// <summary>
		/// Initializes the XParticleSystem instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		/// <param name="scene">The scene.</param>
		/// <param name="loadingParameters">The loading parameters.</param>
		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			// Any exception while storing the scene is swallowed by the empty catch.
			try { Scene = scene;
			}
			catch (Exception e)
			{}
		}

		/// <summary>
		/// Unloads the XParticleSystem instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public void Unload() { }

		#endregion

		#region IXUpdateable Members

		/// <summary>
		/// Gets the update order.
		/// </summary>
		public int UpdateOderIndex { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether force to update even if the scene is not active.
		/// </summary>
		public bool ForceUpdate { get; set; }

		/// <summary>
		/// Updates the specified gameTime. <see cref="IXUpdateable"/>.<see cref="IXUpdateable"/>.
		/// </summary>
		/// <param name="gameTime">The gameTime.</param>
		public void Update(GameTime gameTime) { }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is active. <see cref="IXUpdateable"/>.<see cref="IXUpdateable"/>.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
		/// </value>
		public bool Active { get; set; }

		#endregion
	}
}
