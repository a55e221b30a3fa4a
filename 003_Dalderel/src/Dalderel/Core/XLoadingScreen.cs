/*
 * Swaps one set of screens for another by placing a temporary screen on the game's stack. Load
 * switches off exit-on-empty, closes every current screen if asked, and adds the loading screen.
 * Update waits until the loading screen is enabled. When other screens were closed, it also waits
 * until it is the only screen left. It then removes itself and creates each requested screen by
 * reflection. While all other screens are disabled, Draw keeps drawing the screen second from the
 * end, and it can overlay a fading loading message.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core.Debug;
using Dalderel.Input;
using Dalderel.ScreenManagement;

namespace Dalderel.Core
{
	public class XLoadingScreen : XGameScreen
	{
		private List<XGameScreen> _createdScreenInstances = new List<XGameScreen>();

		/// <summary>
		/// Exit-on-empty value saved by Load. It is merged back once the new screens have been
		/// added.
		/// </summary>
		private readonly bool _oldExitIfLastScreenIsGoneValue;
		private bool _otherScreensMustBeClosed;
		private readonly InstanceParameters[] _screensToLoad;

		private bool _canCreateInstances;
		private bool _instancesHaveBeenCreated;

		protected XLoadingScreen(InstanceParameters[] screensToLoad, bool oldExitIfLastScreenIsGoneValue,
			bool otherScreensMustBeClosed)
		{
			_screensToLoad = screensToLoad;
			_oldExitIfLastScreenIsGoneValue = oldExitIfLastScreenIsGoneValue;
			_otherScreensMustBeClosed = otherScreensMustBeClosed;
		}

		public bool ShowLoadingIndicator { get; set; }

		public static XLoadingScreen Load(XGame game, params InstanceParameters[] screensToLoad)
		{
			return Load(game, true, screensToLoad);
		}

		/// <summary>
		/// Exit-on-empty is switched off first so the game does not quit while closed screens are
		/// removed before their replacements exist. The loading message is shown only when other
		/// screens are being closed.
		/// </summary>
		public static XLoadingScreen Load(XGame game, bool closeOtherScreens, params InstanceParameters[] screensToLoad)
		{
			bool oldExitValue = game.ExitIfLastScreenIsGone;
			game.ExitIfLastScreenIsGone = false;

			if (closeOtherScreens)
			{
				foreach (XGameScreen screen in game.GetScreens())
				{
					screen.Close();
				}
			}

			var loadingScreen = new XLoadingScreen(screensToLoad, oldExitValue, closeOtherScreens)
			                    	{ShowLoadingIndicator = closeOtherScreens};

			game.AddScreen(loadingScreen);

			return loadingScreen;
		}

		public override void HandleInput(XInputState input) {}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			// Waits until the closing screens have been removed and only this screen remains, so
			// new screens never appear next to old ones. The created flag limits creation to a
			// single pass.
			if (_otherScreensMustBeClosed && !_instancesHaveBeenCreated)
			{
				if (ScreenState == XScreenState.Enabled && _otherScreensMustBeClosed && Game.GetScreens().Length == 1)
				{
					Game.RemoveScreen(this);

					foreach (InstanceParameters screenInstance in _screensToLoad)
					{
						try
						{
							// Null or empty Parameters selects the parameterless constructor.
							// Otherwise the constructor matching the argument types is used.
							object instance = screenInstance.Parameters == null || screenInstance.Parameters.Length == 0
							                  	? Activator.CreateInstance(screenInstance.Type)
							                  	: Activator.CreateInstance(screenInstance.Type, screenInstance.Parameters);

							Game.AddScreen(instance as XGameScreen);
						}
						catch (Exception e)
						{
							// A screen that fails to construct is logged in red and skipped. The
							// remaining screens are still created.
							XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
						}
					}
					_instancesHaveBeenCreated = true;

					// The |= can only restore true. If the saved value was false, the game's
					// current value is kept.
					Game.ExitIfLastScreenIsGone |= _oldExitIfLastScreenIsGoneValue;

					Game.ResetElapsedTime();
				}
			}
			else
				if (!_otherScreensMustBeClosed && !_instancesHaveBeenCreated)
				{
					if (ScreenState == XScreenState.Enabled)
					{
						Game.RemoveScreen(this);

						foreach (InstanceParameters screenInstance in _screensToLoad)
						{
							try
							{
								object instance = screenInstance.Parameters == null || screenInstance.Parameters.Length == 0
								                  	? Activator.CreateInstance(screenInstance.Type)
								                  	: Activator.CreateInstance(screenInstance.Type, screenInstance.Parameters);

								Game.AddScreen(instance as XGameScreen, true);
							}
							catch (Exception e)
							{
								XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
							}
						}
						_instancesHaveBeenCreated = true;

						Game.ExitIfLastScreenIsGone |= _oldExitIfLastScreenIsGoneValue;

						Game.ResetElapsedTime();
					}
				}
		}

		public override void Draw(GameTime gameTime)
		{
			bool allScreensAreClosed = true;
			// check if all Screens except for this one have been disabled
			foreach (XGameScreen otherScreen in Game.GetScreens())
			{
				if (otherScreen != this)
				{
					if (otherScreen.ScreenState != XScreenState.Disabled)
					{
						allScreensAreClosed = false;
						break;
					}
				}
			}

			// Length >= 2 keeps the index non-negative. For screens [A, loading] with A disabled,
			// A is drawn under the indicator.
			if (allScreensAreClosed && Game.GetScreens().Length >= 2)
				Game.GetScreens()[Game.GetScreens().Length - 2].Draw(gameTime);


			if (ShowLoadingIndicator)
				DrawLoadingIndicator(gameTime);
		}

		public virtual void DrawLoadingIndicator(GameTime gameTime)
		{
			Game.SpriteBatch.Begin();
			string message = "loading...";

			// The black overlay is scaled by TransitionAlpha, so it fades with this screen's
			// enabling and closing transitions.
			Game.SpriteBatch.Draw(Game.BlankTexture,
			                      new Rectangle(0, 0, Game.GraphicsDevice.Viewport.Width, Game.GraphicsDevice.Viewport.Height),
			                      Color.Black*TransitionAlpha);

			// Centers the text by subtracting half its measured size: an 800x480 viewport and
			// 100x20 text give (400,240) - (50,10) = (350,230).
			Game.SpriteBatch.DrawString(Game.Font, message,
			                            new Vector2(Game.GraphicsDevice.Viewport.Width/2.0f,
			                                        Game.GraphicsDevice.Viewport.Height/2.0f) - Game.Font.MeasureString(message)/
			                            2.0f,
			                            Color.White*TransitionAlpha);
			Game.SpriteBatch.End();
		}
	}

	/// <summary>
	/// The type to construct and the arguments passed to its constructor.
	/// </summary>
	public struct InstanceParameters
	{
		public Type Type { get; set; }
		public object[] Parameters { get; set; }
	}
}
