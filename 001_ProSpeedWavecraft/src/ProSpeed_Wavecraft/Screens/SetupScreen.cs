/*
 * Shows the first-run setup screen: a scrolling panel of welcome text and graphics-profile advice,
 * with a high and a low menu item below it. Low video defaults are applied as soon as the screen
 * is built, so the low profile is in effect until the high item is chosen. Either item applies its
 * defaults and calls Close. Close saves the settings, closes this screen and opens the main
 * screen, in that order.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.ScreenManagement;
using Dalderel.Core;



#endregion

namespace ProSpeed_Wavecraft.Screens
{
    public class SetupScreen : MenuBaseScreen
    {
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// Menu item that applies the high video defaults; slow applies the low ones.
        /// </summary>
        private readonly MenuLineItem fast;
        private readonly MenuLineItem slow;

        public SetupScreen()
            : base(Strings.INITIAL_SETUP, true)
        {
            // Applied before any choice is made, so the settings hold the low profile until
            // fast_OnSelected replaces it.
            Settings.GetSettings().VideoSettings.SetLowDefaults();
            // The scrollbar uses the theme's foreground colour multiplied by 0.65, which in XNA
            // scales every channel including alpha, so the bar is dimmer than the text.
            _scrollPanel = new XFrameScrollPanel() { ScrollbarColor = Theme.FordergroundColor * 0.65f  };
            // The panel is registered with the screen together with the scrollbar and corner
            // textures it draws with.
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            // y is the running vertical position inside the panel. Each text is placed at x 400,
            // then y advances by the gap to the next line: 100 or 75 between sections, 50 between
            // minifont lines, 30 between MiniFont lines and 60 between paragraphs.
            float y = 153;

            // Reused for every text control. Each one copies the screen's Rotation so the panel
            // content follows the screen's orientation.
            XFrameText text;
            //============================== WELCOME
            text = new XFrameText(Strings.WELCOME, new Vector2(400, y))
            {
                Rotation = Rotation
            };
            // Headings use SmallFont, and the body lines use minifont or MiniFont.
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));

            y += 100;

            //============================== THANK YOU
            text = new XFrameText(Strings.Thank_you_for_playing, new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//minifont"));
            y += 50;
            text = new XFrameText("ProSpeed:WaveCraft!", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            y += 75;
            // These four lines take the theme highlight colour, which sets the development notice
            // apart from the rest of the text.
            text = new XFrameText("Please note that this game", new Vector2(400, y))
            {
                Rotation = Rotation,
                Color = Theme.HighlightColor
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//minifont"));
            y += 50;
            text = new XFrameText("is still in developement and", new Vector2(400, y))
            {
                Rotation = Rotation,
                Color = Theme.HighlightColor
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//minifont"));
            y += 50;
            text = new XFrameText("does not yet include all", new Vector2(400, y))
            {
                Rotation = Rotation,
                Color = Theme.HighlightColor
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//minifont"));
            y += 50;
            text = new XFrameText("features of the final version.", new Vector2(400, y))
            {
                Rotation = Rotation,
                Color = Theme.HighlightColor
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            // Second section: a heading for the profile choice, followed by explanation lines at
            // 30-unit spacing with 60 between paragraphs.
            y += 100;
            text = new XFrameText("GFX QUALITY SETUP", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            y += 50;
            text = new XFrameText("Please select the desired profile to", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("setup PS:WaveCraft.", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));

            y += 60;
            text = new XFrameText("The 'high' profile is intended for fast devices", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("such as the Nokia Lumia 710,800 and 900,", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("the HTC Titan I+II or the Samsung Focus S/Omnia W.", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("This profile will use high end video settings.", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));



            y += 60;
            text = new XFrameText("If your device is an older Windows Phone", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("you should select the 'low' profile which", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("will use lower quality settings for the best", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("experience.", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));


            y += 60;
            text = new XFrameText("You can change all these settings later", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            text = new XFrameText("if required!", new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            y += 30;
            y += 50;
            // A zero-width placeholder whose height, y plus 63, sets how far the panel content
            // extends below the last line. Tracing the steps above, y ends at 1178, so the height
            // is 1241, while the last text sits at 1098.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)y + 63)));

            // Both profile items are added to the screen itself rather than to the scroll panel,
            // and they are also registered as menu line items.
            fast = new MenuLineItem(Strings.HIGH, 1.0f)
            {
                Rotation = Rotation
            };
            fast.OnSelected += new AnimatedTextButtonSelected(fast_OnSelected);
            Add(fast, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(fast);


            slow = new MenuLineItem(Strings.LOW, -2.0f)
            {
                Rotation = Rotation
            };
            slow.OnSelected += new AnimatedTextButtonSelected(slow_OnSelected);
            Add(slow, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(slow);
        }

        /// <summary>
        /// Applies the low defaults again, overriding anything set since the constructor, then goes
        /// through the overridden Close so the choice is saved.
        /// </summary>
        void slow_OnSelected(AnimatedTextButton button)
        {
            Settings.GetSettings().VideoSettings.SetLowDefaults();
            Close();
        }

        /// <summary>
        /// Replaces the low defaults set in the constructor with the high ones before Close
        /// persists them.
        /// </summary>
        void fast_OnSelected(AnimatedTextButton button)
        {
            Settings.GetSettings().VideoSettings.SetHighDefaults();
            Close();
        }

        /// <summary>
        /// Serialize runs first so the chosen profile is saved before this screen goes away. The
        /// main screen is added last, so every exit through this method leads to the main screen.
        /// </summary>
        public override void Close()
        {
            Settings.GetSettings().Serialize();
            base.Close();
            Game.AddScreen(new MainScreen());
        }
    }
}
