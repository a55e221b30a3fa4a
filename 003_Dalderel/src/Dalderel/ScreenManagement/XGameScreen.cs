using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Input;

namespace Dalderel.ScreenManagement
{
	public abstract class XGameScreen
	{
		private float _animationPositionExponent = 1f;
		private float _coveredAlpha = 0.25f;
		private XScreenState _screenState = XScreenState.Disabled;
		private TimeSpan _transitionOffTime = TimeSpan.FromSeconds(0.75);
		private TimeSpan _transitionOnTime = TimeSpan.FromSeconds(0.75);
		private GestureType _enabledGestures;
		private float _linearTransitionPosition;
		internal bool DoNotChangeOtherScreens;
		private double _delay;

		/// <summary>
		///     Handles the Input for this Screen.
		/// </summary>
		public abstract void HandleInput(XInputState input);

		/// <summary>
		///     Draws the GameScreen.
		/// </summary>
		public abstract void Draw(GameTime gameTime);

		/// <summary>
		///     Determines if the Screen is a Popup.
		///     If yes the next Screen will be visible.
		/// </summary>
		public bool IsPopup { get; protected set; }

		/// <summary>
		///     Indicates whether the Screens Load method has been invoked.
		/// </summary>
		public bool IsLoaded { get; private set; }

		public bool DelayedTransitioning { get; set; }

		/// <summary>
		///     Gets or sets the time it takes to enable the screen.
		/// </summary>
		public TimeSpan TransitionOnTime
		{
			get { return _transitionOnTime; }
			protected set { _transitionOnTime = value; }
		}

		/// <summary>
		///     Gets or sets the time it takes to disable the screen.
		/// </summary>
		public TimeSpan TransitionOffTime
		{
			get { return _transitionOffTime; }
			protected set { _transitionOffTime = value; }
		}

		/// <summary>
		///     Gets the current position on the enabling / disabling transition of the screen.
		/// </summary>
		public float LinearTransitionPosition
		{
			get { return _linearTransitionPosition; }
			protected set
			{
				_linearTransitionPosition = value;

				TransitionPosition = (float) Math.Pow(LinearTransitionPosition, AnimationPositionExponent);
			}
		}

		/// <summary>
		///     Gets the transition position with animations applied, e.g. slides.
		/// </summary>
		public float TransitionPosition { get; private set; }

		/// <summary>
		///     Alpha of the screen when it is covered by another screen.
		/// </summary>
		public float CoveredAlpha
		{
			get { return _coveredAlpha; }
			set { _coveredAlpha = value; }
		}

		/// <summary>
		///     Gets the alpha of the screen based on its current state.
		///     Use this to apply alpha to textures and other objects.
		/// </summary>
		public virtual float TransitionAlpha
		{
			get
			{
				switch (ScreenState)
				{
					case XScreenState.DelayedEnabling:
						return 0;
					case XScreenState.Disabled:
						return 0;
					case XScreenState.Enabled:
						return 1;
					case XScreenState.Covered:
						return CoveredAlpha;
					case XScreenState.Disabling:
						return 1 - TransitionPosition;
					case XScreenState.Enabling:
						return TransitionPosition;
					case XScreenState.Covering:
						return CoveredAlpha + (1 - TransitionPosition) * (1 - CoveredAlpha);
					case XScreenState.Uncovering:
						return CoveredAlpha + TransitionPosition * (1 - CoveredAlpha);
					case XScreenState.Closing:
						return 1 - TransitionPosition;
					default:
						return TransitionPosition;
				}
			}
		}

		public float AnimationPositionExponent
		{
			get { return _animationPositionExponent; }
			set { _animationPositionExponent = value; }
		}

		public XScreenState ScreenState
		{
			get { return _screenState; }
			protected set { _screenState = value; }
		}


		/// <summary>
		///     The Game this Screen belongs to.
		/// </summary>
		public XGame Game { get; internal set; }

		public GestureType EnabledGestures
		{
			get { return _enabledGestures; }
			protected set
			{
				_enabledGestures = value;
				TouchPanel.EnabledGestures = value;
			}
		}

		/// <summary>
		///     Unloads content used by the Screen, e.g. textures, sounds, music.
		/// </summary>
		public virtual void Unload()
		{
		}

		/// <summary>
		///     Loads content used by the Screen, e.g. textures, sounds, music.
		/// </summary>
		public virtual void Load()
		{
			IsLoaded = true;
		}

		/// <summary>
		///     Update Logic for the Screen.
		/// </summary>
		public virtual void Update(GameTime gameTime)
		{
			switch (ScreenState)
			{
				case XScreenState.DelayedEnabling:
					_delay -= gameTime.ElapsedGameTime.TotalMilliseconds;

					if (_delay <= 0)
					{
						DoNotChangeOtherScreens = true;
						Load();
						Enable();
					}
					break;

				case XScreenState.Enabling:
					if (UpdateTransition(gameTime, TransitionOnTime))
						Enabled();
					break;

				case XScreenState.Disabling:
					if (UpdateTransition(gameTime, TransitionOffTime))
						Disabled();
					break;

				case XScreenState.Covering:
					if (UpdateTransition(gameTime, TransitionOffTime))
						Covered();
					break;

				case XScreenState.Uncovering:
					if (UpdateTransition(gameTime, TransitionOnTime))
						Uncovered();
					break;

				case XScreenState.Closing:
					if (UpdateTransition(gameTime, TransitionOffTime))
						Closed();
					break;
			}
		}

		private bool UpdateTransition(GameTime gameTime, TimeSpan time)
		{
			LinearTransitionPosition += (float) (gameTime.ElapsedGameTime.TotalMilliseconds/time.TotalMilliseconds);
			if (_linearTransitionPosition >= 1)
			{
				LinearTransitionPosition = 1;
				return true;
			}
			return false;
		}

		internal void Enable()
		{
			if (ScreenState == XScreenState.Disabled || ScreenState == XScreenState.Closing)
				LinearTransitionPosition = 0;

			ScreenState = XScreenState.Enabling;

			if (!DoNotChangeOtherScreens)
			{
				if (IsPopup)
					Game.CoverScreens();
				else
					Game.DisableScreens();
			}

			DoNotChangeOtherScreens = false;
			if (OnScreenStartedEnabling != null)
				OnScreenStartedEnabling(this);
		}

		public void EnableDelayed(TimeSpan delay)
		{
			_delay = delay.TotalMilliseconds;
			ScreenState = XScreenState.DelayedEnabling;
		}

		internal void Enabled()
		{
			ScreenState = XScreenState.Enabled;
			if (OnScreenFinishedEnabling != null)
				OnScreenFinishedEnabling.Invoke(this);
		}

		internal void Disable()
		{
			if (ScreenState == XScreenState.Enabled)
			{
				LinearTransitionPosition = 0;
				ScreenState = XScreenState.Disabling;
			}
			else if (ScreenState == XScreenState.Enabling)
			{
				ScreenState = XScreenState.Disabling;
			}

			if (OnScreenStartedDisabling != null)
				OnScreenStartedDisabling(this);
		}

		internal void Disabled()
		{
			ScreenState = XScreenState.Disabled;
			if (OnScreenFinishedDisabling != null)
				OnScreenFinishedDisabling(this);
		}

		internal void Cover()
		{
			if (ScreenState == XScreenState.Enabled)
			{
				LinearTransitionPosition = 0;
				ScreenState = XScreenState.Covering;
			}
			else if (ScreenState == XScreenState.Uncovering)
			{
				ScreenState = XScreenState.Covering;
			}
			if (OnScreenStartedCovering != null)
				OnScreenStartedCovering(this);
		}

		internal void Covered()
		{
			ScreenState = XScreenState.Covered;
			if (OnScreenFinishedCovering != null)
				OnScreenFinishedCovering(this);
		}

		internal void Uncover()
		{
			if (ScreenState == XScreenState.Covered)
			{
				LinearTransitionPosition = 0;
				ScreenState = XScreenState.Uncovering;
			}
			else if (ScreenState == XScreenState.Covering)
			{
				ScreenState = XScreenState.Uncovering;
			}
			if (OnScreenStartedUncovering != null)
				OnScreenStartedUncovering(this);
		}

		internal void Uncovered()
		{
			ScreenState = XScreenState.Enabled;
			if (OnScreenFinishedUncovering != null)
				OnScreenFinishedUncovering(this);
		}


		/// <summary>
		///     Starts the closing transition of the screen.
		///     <para />
		///     Once the closing transition has been finished the screen
		///     will be removed from the screens stack of the game.
		/// </summary>
		public virtual void Close()
		{
			LinearTransitionPosition = 0;
			ScreenState = XScreenState.Closing;
			if (!DelayedTransitioning)
				Game.EnableScreens();
			if (OnScreenStartedClosing != null)
				OnScreenStartedClosing(this);
		}

		private void Closed()
		{
			Game.RemoveScreen(this);
			if (DelayedTransitioning)
				Game.EnableScreens();
			if (OnScreenFinishedClosing != null)
				OnScreenFinishedClosing(this);
		}

		public event ScreenStartedEnabling OnScreenStartedEnabling;
		public event ScreenFinishedEnabling OnScreenFinishedEnabling;

		public event ScreenStartedDisabling OnScreenStartedDisabling;
		public event ScreenFinishedDisabling OnScreenFinishedDisabling;

		public event ScreenStartedClosing OnScreenStartedClosing;
		public event ScreenFinishedClosing OnScreenFinishedClosing;

		public event ScreenStartedCovering OnScreenStartedCovering;
		public event ScreenFinishedCovering OnScreenFinishedCovering;

		public event ScreenStartedUncovering OnScreenStartedUncovering;
		public event ScreenFinishedUncovering OnScreenFinishedUncovering;
	}
}
