using System;
using System.Collections.Generic;
using System.Linq;
using Dalderel.Core.Interfaces;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Dalderel.Camera;
using Dalderel.Core;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities {
	/// <summary>
	/// A RenderTarget that is used to cache 2d sprites. 
	/// </summary>
	public class XRenderTarget : IXOffscreenDrawable {

		/// <summary>
		/// the texture this class uses to store a copy of the object that should be cached
		/// </summary>
		public RenderTarget2D RenderTarget;

		protected readonly List<IXDrawable> DrawableEntities = new List<IXDrawable>();

		#region XDrawable members
		private Color _color = Color.White;

		/// <summary>
		/// the color of the RenderTarget
		/// </summary>
		public Color Color {
			get { return _color; }
			set { _color = value; }
		}
		#endregion

		#region XEntity members
		private bool _visible = true;
		/// <summary>
		/// Indicates whether this XRenderTarget should be drawn. 
		/// </summary>
		public bool Visible {
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>
		/// Gets the order in which this XRenderTarget was initialized
		/// </summary>
		public int InitializeOderIndex {
			get;
			private set;
		}

		/// <summary>
		/// the Camera that should be used to cache the objects on the Rendertarget
		/// </summary>
		public IXCamera Camera { get; set; }

		private XScene _initializedScene;
		
		/// <summary>
		/// initializes the RenderTarget. See <see cref="XLoadingParameters"/> for details on LoadingParameters.
		/// </summary>
		/// <param name="scene">the scene to draw on</param>
		/// <param name="loadingParameters">a Dictionary with this object as key and the proper LoadingParameters as value</param>
		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters) {
			foreach (IXDrawable entity in DrawableEntities) {
				entity.Scene = scene;
				entity.Initialize(scene, loadingParameters);
			}
			if (loadingParameters.ContainsKey(this) && loadingParameters[this] is XRenderTargetLoadingParameters) {
				RenderTarget = (loadingParameters[this] as XRenderTargetLoadingParameters).RenderTarget;
			}
			else {
				throw new Exception("no or invalid loading parameters");
			}
			scene.OnSceneInitialized += new XScene.SceneInitialized(scene_OnSceneInitialized);
			_initializedScene = scene;
		}

		#endregion

		#region methods
		/// <summary>
		/// disposes the Rendertarget and sets the reference RenderTarget to null
		/// </summary>
		public void Unload() {
			if (_initializedScene != null) {
				_initializedScene.OnSceneInitialized -= new XScene.SceneInitialized(scene_OnSceneInitialized);
				_initializedScene = null;
			}
			RenderTarget.Dispose();
			RenderTarget = null;
		}

		void scene_OnSceneInitialized(XScene scene) {
			DrawableEntities.Sort(new XDrawableComparer());
		}
		#endregion

		#region XScene members
		/// <summary>
		/// The scene, this XRenderTarget see's
		/// </summary>
		public XScene Scene {
			get;
			set;
		}
		#endregion

		#region XDrawable members
		/// <summary>
		/// sets the RenderTarget for drawing, then draws the single XDrawable entities
		/// </summary>
		/// <param name="gameTime">The XNA gametime makes it possible to use timedependant animations on the sprites</param>
		public virtual void Draw(GameTime gameTime) {
			// If there is a special camera we have to switch matrices in the scene
			if (this.Camera != null) {
				Scene.SwitchCamera(this.Camera);
			}

			Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget);
			Scene.Game.GraphicsDevice.Clear(Color);

			for (int i = 0; i < DrawableEntities.Count; i++) {
				DrawableEntities[i].Draw(gameTime);
			}
			Scene.Game.GraphicsDevice.SetRenderTarget(null);

			// Switching back to the original matrices
			if (this.Camera != null) {
				Scene.SwitchCameraBack();
			}
		}

		public int DrawOrderIndex {
			get;
			set;
		}

		/// <summary>
		/// adds an XDrawable to this RenderTarget
		/// </summary>
		/// <param name="entity">the entity to add</param>
		public void Add(IXDrawable entity) {
			if (!DrawableEntities.Contains(entity)) {
				DrawableEntities.Add(entity);
				DrawableEntities.Sort(new XDrawableComparer());
			}
		}

		/// <summary>
		/// removes an XDrawable from this RenderTarget
		/// </summary>
		/// <param name="entity">the entity to remove</param>
		public void Remove(IXDrawable entity) {
			if (DrawableEntities.Contains(entity)) {
				DrawableEntities.Remove(entity);
			}
		}
		#endregion

	
	}
}
