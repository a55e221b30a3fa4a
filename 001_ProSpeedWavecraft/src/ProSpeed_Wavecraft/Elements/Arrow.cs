/*
 * Draws a textured 3D arrow as an overlay in its own small square viewport, faded in and out by an
 * ArrowAnimator that sets Effect.Alpha. Build must run before the scene initialises. It hooks the
 * initialised event, which creates the effect and places World, and it adds the animator to the
 * scene.
 */
using Dalderel.Core;
using Dalderel.Core.Camera;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProSpeed_Wavecraft.UI.Controls;
using System;

namespace ProSpeed_Wavecraft.Elements
{
	public class Arrow : XModel, IXEntityFactory
	{
		/// <summary>
		/// An aspect ratio of 1 matches the 160 by 160 viewport that Draw uses.
		/// </summary>
		private readonly Matrix _projection = Matrix.CreatePerspectiveFieldOfView (
			MathHelper.ToRadians (60), 1.0f, 0.001f, 10);

		private ArrowAnimator _animator;
		/// <summary>
		/// The arrow starts in the disappeared state, so a StartDisappearAnimation call before any
		/// appear call does nothing.
		/// </summary>
		private GameButtonState _state = GameButtonState.DisappearedOrDisappearing;
		private Matrix _view;

		public BasicEffect Effect { get; set; }

		public void Build (XScene scene)
		{
			scene.OnSceneInitialized += scene_OnSceneInitialized;
			_animator = new ArrowAnimator (this);
			scene.Add (_animator);
		}

		public override void Draw (GameTime gameTime)
		{
			// With depth testing off, the arrow draws over whatever is already in that region. The
			// scene camera must be an XSmartCamera; otherwise the cast gives null and reading
			// Target throws.
			Scene.Game.GraphicsDevice.DepthStencilState = DepthStencilState.None;
			var oldViewport = Scene.Game.GraphicsDevice.Viewport;
			Scene.Game.GraphicsDevice.Viewport = new Viewport (new Rectangle (640, 80, 160, 160));
			// The eye sits 0.4 units from the origin, along the direction from the camera's target
			// to the camera. This way the arrow is seen from the same angle as the main view.
			var direction = Vector3.Normalize (Scene.Camera.Position - (Scene.Camera as XSmartCamera).Target)*0.4f;
			_view = Matrix.CreateLookAt (direction, Vector3.Zero, Vector3.Up);
			Model.Draw (World, _view, _projection);
			Scene.Game.GraphicsDevice.Viewport = oldViewport;
        }

		public void StartDisappearAnimation ()
		{
			if (_state == GameButtonState.DisappearedOrDisappearing) return;
			_state = GameButtonState.DisappearedOrDisappearing;

			_animator.AnimationTime = TimeSpan.FromSeconds (0.65f);
			_animator.AnimationPositionExponent = 2f/3;
			_animator.Activate (true);
		}

		public void StartAppearAnimation ()
		{
			if (_state == GameButtonState.AppearedOrAppearing) return;
			_state = GameButtonState.AppearedOrAppearing;

			_animator.AnimationTime = TimeSpan.FromSeconds (0.65f);
			_animator.AnimationPositionExponent = 2f/3;
			_animator.Activate ();
		}

		private void scene_OnSceneInitialized (XScene scene)
		{
            Effect = new BasicEffect(scene.Game.GraphicsDevice);
			Effect.LightingEnabled = false;
			Effect.DiffuseColor = new Vector3 (1f);
			Effect.TextureEnabled = true;
			Effect.Texture = scene.Content.Load<Texture2D> ("arrow_map");
			SetEffect (Effect);
            (scene as GameScene).TransformLighting(Effect);
			World = Matrix.CreateTranslation (-1, 0, 0);
		}
	}
}
