/*
 * Contract for the game host: input state, the graphics manager, a shared sprite batch, font and
 * blank texture, and a trial-mode flag. It also gives access to the screen list and a version
 * string, can add screens including the initial set, and checks whether a solid screen may be
 * added.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Input;
using Dalderel.ScreenManagement;

namespace Dalderel.Core.Interfaces
{
    public interface IXGame
    {
        XInputState Input { get; set; }
        GraphicsDeviceManager Graphics { get; }
        SpriteBatch SpriteBatch { get; set; }
        SpriteFont Font { get; set; }
        Texture2D BlankTexture { get; set; }
        bool ExitIfLastScreenIsGone { get; set; }
        bool IsInTrialMode { get; }

        XGameScreen[] GetScreens();
        string GetVersion();
        bool CanAddSolidScreen();
        void AddScreen(XGameScreen screen);
        void AddInitialScreens();
    }
}
