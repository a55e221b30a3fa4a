/*
 * A texture button that slides and fades between a hidden position and a shown position, and
 * accepts input only once it is fully shown. Build must run before either Start method, because it
 * creates the animator those methods configure and registers it with the scene. Each Start method
 * records the target state, reprograms that one shared animator and stores which completion step
 * to run. When the animator reports its end, the stored step either enables input or hides the
 * button. Pressing tints the button with the theme highlight colour, and releasing restores
 * DefaultColor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.UI.Controls
{
	public class GameImageButton : XFrameTextureButton, IXEntityFactory
	{
		#region Delegates

		/// <summary>
		/// Signature of the completion step held in _animationEnded; it is separate from the
		/// library delegate of the same name that the animator raises.
		/// </summary>
		private delegate void AnimationEnded();

		#endregion

		#region Properties

		public Vector2 AppearedPosition { get; set; }

		public Vector2 DisappearedPosition { get; set; }

		public Color DefaultColor
		{
			set { _defaultColor = value; }
			get { return _defaultColor; }
		}

		#endregion

		#region Fields

		private Color _defaultColor = Color.White;
		private AnimationEnded _animationEnded;
		private XFrameControlAnimator _animator;
		/// <summary>
		/// Starts as hidden, matching the constructor's Visible and InputActive settings, so a
		/// StartDisappearAnimation call before any appear returns at once.
		/// </summary>
		private GameButtonState _state = GameButtonState.DisappearedOrDisappearing;

		#endregion

		#region Construction

		/// <summary>
		/// The base control is placed at appearedPosition, but it stays invisible and ignores input
		/// until StartAppearAnimation runs.
		/// </summary>
		public GameImageButton(Vector2 appearedPosition, Vector2 disappearedPosition)
			: base(appearedPosition)
		{
			AppearedPosition = appearedPosition;
			DisappearedPosition = disappearedPosition;
			Visible = false;
			InputActive = false;
			OnPressed += new XFrameControlPressed(GameImageButton_OnPressed);
			OnReleased += new XFrameControlReleased(GameImageButton_OnReleased);
			DrawOderIndex = 100000;
			StopFurtherInputHandling = false;
		}

		#endregion

		public void Build(XScene scene)
		{
			// One animator serves both directions, and each Start method overwrites every setting
			// it uses before calling Activate.
			_animator = new XFrameControlAnimator(this)
			{
				ForceUpdate = true,
			};
			_animator.OnAnimationEnded += new Dalderel.Animation.AnimationEnded(_animator_OnAnimationEnded);
			scene.Add(_animator);
		}

		void GameImageButton_OnReleased(IXFrameInteractiveControl sender)
		{
			this.Color = DefaultColor;
		}

		void GameImageButton_OnPressed(IXFrameInteractiveControl sender)
		{
			this.Color = Game.Theme.HighlightColor;
		}

		/// <summary>
		/// Runs whichever step the most recent Start method chose; if neither has run, nothing
		/// happens.
		/// </summary>
		void _animator_OnAnimationEnded(IXAnimator animator)
		{
			if (_animationEnded != null)
				_animationEnded();
		}

		void AppearAnimationEnded()
		{
			InputActive = true;
		}

		void DisappearAnimationEnded()
		{
			Visible = false;
			InputActive = false;
		}

		public void StartAppearAnimation()
		{
			// A repeated call while appearing or shown is ignored, so a running appear is not
			// restarted.
			if (_state == GameButtonState.AppearedOrAppearing) return;
			_state = GameButtonState.AppearedOrAppearing;
			_animationEnded = AppearAnimationEnded;
			// The control starts transparent, so becoming visible does not flash it at full colour
			// before the fade begins.
			Color = Color.Transparent;
			Visible = true;
			_animator.StartPosition = DisappearedPosition;
			_animator.EndPosition = AppearedPosition;
			_animator.StartColor = Color.Transparent;
			_animator.EndColor = DefaultColor;
			_animator.AnimateColor = true;
			_animator.AnimatePosition = true;
			// Appear uses exponent 0.2 and disappear uses 2, so the two directions follow
			// different position curves.
			_animator.AnimationPositionExponent = 0.2f;
			_animator.AnimationTime = TimeSpan.FromSeconds(0.65f);
			_animator.Activate();
		}

		public void StartDisappearAnimation()
		{
			// The state flips at once, so calling the other Start method mid-animation reprograms
			// the animator and replaces the completion step, and only the latest direction's step
			// runs.
			if (_state == GameButtonState.DisappearedOrDisappearing) return;
			_state = GameButtonState.DisappearedOrDisappearing;
			// Input stays active during the slide-out until DisappearAnimationEnded clears it
			// along with Visible.
			_animationEnded = DisappearAnimationEnded;
			_animator.EndPosition = DisappearedPosition;
			_animator.StartPosition = AppearedPosition;
			_animator.EndColor = Color.Transparent;
			_animator.StartColor = DefaultColor;
			_animator.AnimateColor = true;
			_animator.AnimatePosition = true;
			_animator.AnimationPositionExponent = 2f;
			_animator.AnimationTime = TimeSpan.FromSeconds(0.55f);
			_animator.Activate();
		}

	}
}
