/*
 * Builds a scrollable menu with one row per game mode. Each row has a tappable background, an
 * icon, the mode's name and a description. Tapping a row writes that mode into the shared
 * TrackTab's TrackData and into the saved profile, then closes the screen. The constructor lays
 * the rows out top to bottom and records each row's parts in a ModeItemContainer. The tap handler
 * later searches those containers to map the tapped button back to its mode. Once the scene is
 * initialized, AnimatedTextButton entries are dropped from InitialProperties and horizontal
 * scrolling is turned off.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.Screens
{
    public class GameModeScreen : MenuBaseScreen
    {
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// Supplies the current game mode used for highlighting, and receives the mode picked here.
        /// </summary>
        private readonly TrackTab _trackTab;
        /// <summary>
        /// Holds one entry per shown mode, in row order; BackgroundOnTapped matches the tapped
        /// control against these entries by reference.
        /// </summary>
        private readonly List<ModeItemContainer> _itemContainers = new List<ModeItemContainer>();

        public GameModeScreen(TrackTab trackTab) : base(Strings.GAME_MODE, false )
        {
            _trackTab = trackTab;
            _scrollPanel = new XFrameScrollPanel
                           	{
                           	    ScrollbarColor =
                           	        global::ProSpeed_Wavecraft.Game.Theme.FordergroundColor*0.65f
                           	};


            // Top of the first row. Each row advances it by 85, one more than the 84-pixel
            // background height, so consecutive backgrounds are one pixel apart.
            var positionY = 153f;


            // CLASSIC and RACE are always listed, and LEARN only when Game.DEV_MODE is set. The
            // list order decides both the row order and the alternating row colors.
            var modes = new List<GameMode>
                            {
                                GameMode.CLASSIC,
                                GameMode.RACE
                            };
            if (global::ProSpeed_Wavecraft.Game.DEV_MODE)
            {
                modes.Add(GameMode.LEARN);
            }
            for (int i = 0; i < modes.Count; i++)
            {
                var container = new ModeItemContainer
                               	{
                               	    Mode = modes[i]
                               	};

                // Even-indexed rows use ListItemColor1 and odd ones ListItemColor2, so adjacent
                // rows alternate.
                container.Background =
                               new XFrameTextureButton(new Vector2(400, positionY),
                                 new Vector2(820, 84))
                                   {
                                       Rotation = Rotation,
                                       DrawOderIndex = -100,
                                       InputUpdateOderIndex = 100,
                                       Color = (i%2 == 0) ? global::ProSpeed_Wavecraft.Game.Theme.ListItemColor1 : global::ProSpeed_Wavecraft.Game.Theme.ListItemColor2,
                                       PixelPerfect = true,
                                   };

                _scrollPanel.Add(container.Background, new XTextureLoadingParameters("UI//ListItem"));

                // Every row shares one handler, which tells the rows apart by the sender.
                container.Background.OnTapped += BackgroundOnTapped;

                // The animator is added to the screen itself rather than to the scroll panel;
                // BackgroundOnTapped activates it just before closing.
                container.BackgroundAnimator =
                    new XFrameControlAnimator(container.Background);
                global::ProSpeed_Wavecraft.Game.Theme.SetAnimationStyle(container.BackgroundAnimator, UI.Theme.AnimationStyle.QuickSelect);
                Add(container.BackgroundAnimator);

                // Icon, name and description are placed at 0.0525, 0.105 and 0.1575 of the way
                // from Game.P1 to Game.P2, both shifted down by the row's positionY. The name is
                // raised 15 and the description lowered 15 around that line. The icon and name of
                // the mode already in TrackData get HighlightColor; the others stay white.
                container.Icon = new XFrameTexture(Vector2.Lerp(global::ProSpeed_Wavecraft.Game.P1 + new Vector2(0, positionY), global::ProSpeed_Wavecraft.Game.P2 + new Vector2(0, positionY), 0.0525f))
                                     {
                                         Rotation = Rotation,
                                         Color = modes[i] == _trackTab.TrackData.GameMode ? global::ProSpeed_Wavecraft.Game.Theme.HighlightColor : Color.White
                                     };

                switch (modes[i])
                {
                    case GameMode.CLASSIC:
                        _scrollPanel.Add(container.Icon, new XTextureLoadingParameters("UI//Slots//Classic"));
                        break;
                    case GameMode.RACE:
                        _scrollPanel.Add(container.Icon, new XTextureLoadingParameters("UI//Slots//Race"));
                        break;
                    case GameMode.ELIMINATION:
                        _scrollPanel.Add(container.Icon, new XTextureLoadingParameters("UI//Slots//Elimination"));
                        break;
                }


                container.NameText = new XFrameText(modes[i].ToString(), Vector2.Lerp(global::ProSpeed_Wavecraft.Game.P1 + new Vector2(0, positionY - 15),
                    global::ProSpeed_Wavecraft.Game.P2 + new Vector2(0, positionY - 15), 0.105f))
                {
                    Alignment = XFrameAlignment.Left,
                    Rotation = Rotation,
                    Color = modes[i] == _trackTab.TrackData.GameMode ? global::ProSpeed_Wavecraft.Game.Theme.HighlightColor : Color.White
                };
                _scrollPanel.Add(container.NameText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

                // Stays empty for any mode that has no case below.
                var descriptionString = "";
                switch (modes[i])
                {
                    case GameMode.BENCHMARK:
                        descriptionString = "";
                        break;
                    case GameMode.CLASSIC:
                        descriptionString = Strings.CLASSIC_DESCRIPTION;
                        break;
                    case GameMode.RACE:
                        descriptionString = Strings.RACE_DESCRIPTION;
                        break;
                    case GameMode.ELIMINATION:
                        descriptionString = Strings.ELIMINATION_DESCRIPTION;
                        break;
                    case GameMode.LEARN:
                        descriptionString = "driver AI will improve itself by learning";
                        break;
                }
                container.DescriptionText = new XFrameText(descriptionString, Vector2.Lerp(global::ProSpeed_Wavecraft.Game.P1 + new Vector2(0, positionY + 15),
                    global::ProSpeed_Wavecraft.Game.P2 + new Vector2(0, positionY + 15), 0.1575f))
                                      {
                                          Alignment = XFrameAlignment.Left,
                                          Rotation = Rotation,
                                          Color = Color.White*0.85f
                                      };
                _scrollPanel.Add(container.DescriptionText, new XSpriteBatchTextLoadingParameters("welmevia//menufont"));

                _itemContainers.Add(container);
                positionY += 85;
            }
            // Bottom padding. With the two default modes, positionY ends the loop at 323, becomes
            // 343 here, and the placeholder below is 406 tall. With LEARN added, the numbers are
            // 408, 428 and 491.
            positionY += 20;

            // The zero-width placeholder gives the scroll panel content reaching below the last
            // row.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int) positionY + 63)));

            Add(_scrollPanel,
                new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            // The back item sits outside the scroll panel, and selecting it closes the screen
            // without changing the mode.
            var back = new MenuLineItem(Strings.BACK, 1) { Rotation = Rotation };
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(back);
            OnSceneInitialized += LapScreen_OnSceneInitialized;
        }

        /// <summary>
        /// Searches _itemContainers linearly for the row whose Background is the sender. On a match
        /// it animates that row, stores the mode on the track and as the profile's preferred mode,
        /// saves the profile and closes the screen. A sender that matches no row does nothing.
        /// </summary>
        private void BackgroundOnTapped(IXFrameInteractiveControl sender)
        {
            // ModeItemContainer is a struct, so each iteration gets a copy; the loop only reads
            // from it.
            foreach (var modeItemContainer in _itemContainers)
            {
                if (modeItemContainer.Background == sender)
                {
                    modeItemContainer.BackgroundAnimator.Activate();
                    _trackTab.TrackData.GameMode = modeItemContainer.Mode;
                    Profile.GetProfile().PreferedGameMode = _trackTab.TrackData.GameMode;
                    // Serialize runs after the assignment so that the stored profile includes the
                    // new preference.
                    Profile.GetProfile().Serialize();

                    Close();
                    break;
                }
            }
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        private void LapScreen_OnSceneInitialized(XScene scene)
        {
            // Collects the AnimatedTextButton keys first and removes them in a second loop,
            // because removing from InitialProperties while enumerating it would invalidate the
            // enumeration.
            var controlsToRemove = new List<IXFrameControl>();
            foreach (var control in this.InitialProperties)
            {
                if (control.Key is AnimatedTextButton)
                {
                    controlsToRemove.Add(control.Key);
                }
            }
            foreach (var control in controlsToRemove)
            {
                this.InitialProperties.Remove(control);
            }

            _scrollPanel.ScrollHorizontal = false;
        }
    }

    /// <summary>
    /// Groups the controls of one mode row with the mode that row selects; the constructor fills it
    /// in and BackgroundOnTapped reads it.
    /// </summary>
    public struct ModeItemContainer
    {
        public XFrameText NameText { get; set; }
        public XFrameText DescriptionText { get; set; }
        public XFrameTextureButton Background { get; set; }
        public XFrameControlAnimator BackgroundAnimator { get; set; }
        public XFrameTexture Icon { get; set; }
        public GameMode Mode { get; set; }
    }
}
