/*
 * Lens-flare entity that, on Initialize, loads a glow texture and a fixed set of three Flare
 * descriptors, then loads each descriptor's texture by name through the scene's content manager.
 * Flare is a plain data holder: position, scale, colour and texture name are given at
 * construction, and Texture is filled in later by the loading loop. A second Initialize is refused
 * with XAlreadyInitializedException.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using WelmeVia.Debug;

namespace WelmeVia.Entities
{
	#region Flare class

	public class Flare
	{
		public Color Color;
		public float Position;
		public float Scale;
		public Texture2D Texture;
		/// <summary>
		/// Asset name passed to the content manager; Texture stays null until the owner loads it
		/// from this name.
		/// </summary>
		public string TextureName;

		public Flare(float position, float scale, Color color, string textureName)
		{
			Position = position;
			Scale = scale;
			Color = color;
			TextureName = textureName;
		}
	}

	#endregion

	public class XLensFlare2 : IXDrawable, IXUpdateable
	{
		private readonly List<Flare> flares = new List<Flare>();
		private bool _active = true;
		private bool _visible = true;
		private Texture2D glow;

		#region IInitializable Members

		/// <summary>
		/// Gets a value indicating whether this instance is initialized. <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is initialized; otherwise, <c>false</c>.
		/// </value>
		public bool IsInitialized { get; private set; }

		/// <summary>
		/// Gets the scene.
		/// </summary>
		public XScene Scene { get; set; }

		/// <summary>
		/// Gets the init order index <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public int InitializeOderIndex { get; set; }

		/// <summary>
		/// Initializes the XLensFlare2 instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		/// <param name="scene">The scene.</param>
		/// <param name="loadingParameters">The loading parameters.</param>
		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			if (IsInitialized)
			{
				// Thrown before the try block, so this exception reaches the caller directly.
				throw new XAlreadyInitializedException(this);
			}
			try
			{
				Scene = scene;
				glow = scene.Content.Load<Texture2D>("Flare//Glow");
				// All three entries are identical. The content manager caches loaded assets by
				// name, so they end up sharing one texture instance.
				flares.Add(new Flare(1f, 1f, Color.Red, "Flare//flare1"));
				flares.Add(new Flare(1f, 1f, Color.Red, "Flare//flare1"));
				flares.Add(new Flare(1f, 1f, Color.Red, "Flare//flare1"));

				// Runs only after all descriptors are added, so every flare's Texture is set once
				// this loop completes.
				foreach (Flare flare in flares)
				{
					flare.Texture = Scene.Content.Load<Texture2D>(flare.TextureName);
				}

				// Set last, so any load failure above leaves it false. The catch then
				// rethrows the exception and a later call passes the guard, while any flares added
				// before the failure remain in the list.
				IsInitialized = true;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Unloads the XLensFlare2 instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public void Unload() { }

		#endregion

		#region IXDrawable Members

		/// <summary>
		/// Gets the draw order.
		/// </summary>
		public int DrawOderIndex { get; set; }

		public void Draw(GameTime gameTime) { }

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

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
		public bool Active
		{
			get { return _active; }
			set { _active = value; }
		}

		#endregion
	}
}
