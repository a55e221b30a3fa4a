/*
 * Builds a scrollable help page under a menu title. The content string is split into lines: a line
 * starting with the header marker becomes a heading, and every other line is word-wrapped and
 * stacked below, all inside one scroll panel. A running vertical offset places each text. A back
 * item is queued on the base menu line and closes the screen.
 */
using System;
using Dalderel.XFrame.Container;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TallaNia.UI.Controls;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;

namespace TallaNia.Screens
{
    public class MenuBaseHelpScreen : MenuBaseScreen
    {
        /// <summary>
        /// Marks a content line as a heading; every occurrence of the marker is removed from the
        /// shown text.
        /// </summary>
        public const string HEADER = "[HEADER]";

        private XFrameScrollPanel _scrollPanel;

        public MenuBaseHelpScreen(string title, string content)
            : base(title, false)
        {
            _scrollPanel = new XFrameScrollPanel() { ScrollbarColor = Game.Theme.FordergroundColor*0.65f };
            base.Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar","ui//scrollbarcorner"));

            float yPos = 153;
            // Replace leaves one blank line for a run of three newlines, because "\n\n\n" becomes
            // "\n\n".
            content = content.Replace("\n\n", "\n");
            
            string[] contentLines = content.Split('\n');
            var color = Game.Theme.FordergroundColor;

            var font = Game.MenuContent.Load<SpriteFont>("UI//MiniFont");

            foreach (string i in contentLines)
            {
                if (i.StartsWith(HEADER))
                {
                    XFrameText textt = new XFrameText(i.Replace(HEADER, ""), new Vector2(25, yPos)) { Rotation = Rotation ,Alignment=XFrameAlignment.LEFT};
                    _scrollPanel.Add(textt, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
                    yPos += 65;
                }
                else
                {
                    // Wraps at 700 pixels, measured with the same MiniFont the lines are drawn
                    // with. Each wrapped line takes 40 units and the paragraph 100 more, so a
                    // two-line paragraph starting at 218 moves yPos to 398.
                    string[] lines = Dalderel.Tools.WrapText(font, i.Replace("\n\n", "\n"), 700).Split('\n');
                    foreach (string s in lines)
                    {
                        XFrameText text = new XFrameText(s, new Vector2(50, yPos)) { Rotation = Rotation , Alignment = XFrameAlignment.LEFT };
                        _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
                        yPos += 40;

                    }
                    yPos += 100;
                }
            }

            yPos += 20;
            // A zero-width rectangle whose height ends 63 below the final offset gives the panel
            // content that reaches past the last text.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)yPos + 63)));



            MenuLineItem back = new MenuLineItem(Strings.BACK, 1) { Rotation = Rotation };
            back.OnSelected += new AnimatedTextButtonSelected(back_OnSelected);
            base.Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            // Queued so the base screen places the item on the menu line when the scene
            // initializes.
            base.AddMenuLineItem(back);
        }

        void back_OnSelected(AnimatedTextButton button)
        {
            this.Close();
        }
    }
}
