/*
 * Satisfies IXGame on a phone page without running a screen stack. The screen methods are empty
 * stubs, and the other members are plain auto-properties that nothing here fills in.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.Input;
using Dalderel.ScreenManagement;

namespace Dalderel.Core
{
    public class XSilverLightGame : PhoneApplicationPage, IXGame
    {
        public bool IsInTrialMode
        {
            get;
            private set;
        }

        #region IXGame Members


        public XInputState Input
        {
            get;
            set;
        }

        public GraphicsDeviceManager Graphics
        {
            get;
            private set;
        }

        public SpriteBatch SpriteBatch
        {
            get;
            set;
        }

        public SpriteFont Font
        {
            get;
            set;
        }

        public Texture2D BlankTexture
        {
            get;
            set;
        }

        /// <summary>
        /// Always empty, and CanAddSolidScreen always returns false, so callers see no screens and
        /// cannot push solid ones.
        /// </summary>
        public XGameScreen[] GetScreens()
        {
            return new XGameScreen[0];
        }

        public string GetVersion()
        {
            return string.Empty;
        }

        public bool ExitIfLastScreenIsGone
        {
            get;
            set;
        }

        public bool CanAddSolidScreen()
        {
            return false;
        }

        /// <summary>
        /// Discards the screen: nothing is stored, loaded or enabled.
        /// </summary>
        public void AddScreen(XGameScreen screen)
        {
        }

        public void AddInitialScreens()
        {

        }
        #endregion
    }
}
