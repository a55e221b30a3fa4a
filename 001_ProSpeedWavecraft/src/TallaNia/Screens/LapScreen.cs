/*
 * Builds a menu screen that offers the lap counts 1, 2, 3 and 5 as rows in a vertical scroll
 * panel. Each row has a tappable background, an icon, a title and a bonus description. The row
 * matching the track's current lap count is drawn in the highlight color. Tapping a row plays its
 * animator, writes the count into the track data and the profile, saves the profile and closes the
 * screen. Once the scene is initialized, the screen removes AnimatedTextButton entries from
 * InitialProperties and turns off horizontal scrolling.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TallaNia.UI;
using TallaNia.UI.Controls;
using Dalderel.Animation.Animators;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace TallaNia.Screens
{
    public class LapScreen : MenuBaseScreen
    {
        #region Fields

        /// <summary>
        /// Holds every row control. Its scrollable height comes from the placeholder added after
        /// the loop.
        /// </summary>
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// Source of the TrackData whose LapCount sets which row is highlighted and receives the
        /// chosen count.
        /// </summary>
        private readonly TrackTab _trackTab;
        /// <summary>
        /// One container per lap option, in creation order. Background_OnTapped searches it to map
        /// a tapped background back to its lap count.
        /// </summary>
        private readonly List<LapItemContainer> _itemContainers = new List<LapItemContainer>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The second base argument is passed as true, and the title is the localized
        /// number-of-laps string.
        /// </summary>
        public LapScreen(TrackTab trackTab)
            : base(Strings.NUMBER_OF_LAPS, true)
        {
            _trackTab = trackTab;
            _scrollPanel = new XFrameScrollPanel
                           {
                               ScrollbarColor =
                                   Game.Theme.FordergroundColor * 0.65f
                           };

            // Vertical center of the first row. Each row adds 85, so rows sit at 153, 238, 323 and
            // 408.
            float offset = 153;

            // The offered lap counts. The switch below has a description only for these values, so
            // any other value would get an empty description.
            var laps = new List<int> {1, 2, 3, 5};

            for (int index = 0; index < laps.Count; index++)
            {
                var lapItemContainer = new LapItemContainer {LapCount = laps[index]};

                // Row backgrounds are 820×84 and centered at x 400. Their color alternates by
                // index: even rows use ListItemColor1 and odd rows use ListItemColor2.
                lapItemContainer.Background = new XFrameTextureButton(
                    new Vector2(400, offset), new Vector2(820, 84))
                                              {
                                                  Rotation = Rotation,
                                                  DrawOderIndex = -100,
                                                  InputUpdateOderIndex = 100,
                                                  Color =
                                                      index%2 == 0
                                                          ? Game.Theme.ListItemColor1
                                                          : Game.Theme.ListItemColor2,
                                                  PixelPerfect = true
                                              };
                // Every row part goes into the scroll panel so it scrolls together with its row.
                _scrollPanel.Add(lapItemContainer.Background,
                                 new XTextureLoadingParameters("UI//ListItem"));
                // All backgrounds share one handler, which finds its row by comparing references.
                lapItemContainer.Background.OnTapped += Background_OnTapped;
                // The animator wraps the background and is added to the screen itself, not to the
                // scroll panel.
                lapItemContainer.BackgroundAnimator =
                    new XFrameControlAnimator(lapItemContainer.Background);
                Game.Theme.SetAnimationStyle(lapItemContainer.BackgroundAnimator,
                                        AnimationStyle.QuickSelect);
                Add(lapItemContainer.BackgroundAnimator);

                // The icon sits 5.25% of the way from P1 to P2, moved down by the row offset.
                lapItemContainer.Icon = new XFrameTexture(
                    Vector2.Lerp(
                        Game.P1 + new Vector2(0, offset),
                        Game.P2 + new Vector2(0, offset),
                        0.0525f))
                                        {
                                            // The icon uses the same highlight test as the title,
                                            // comparing this option with the track's current lap
                                            // count.
                                            Rotation = Rotation,
                                            Color =
                                                laps[index] == trackTab.TrackData.LapCount
                                                    ? Game.Theme.HighlightColor
                                                    : Color.White
                                        };
                _scrollPanel.Add(lapItemContainer.Icon, new XTextureLoadingParameters("UI//Slots//Laps"));


                // A count of 1 gets the uppercased singular word, for example "1 " plus the lap
                // string. Larger counts switch to the plural string, so 3 becomes "3 " plus LAPS.
                string lapText = laps[index] + " " + Strings.lap.ToUpper();
                if (laps[index] > 1)
                {
                    lapText = laps[index] + " " + Strings.LAPS;
                }


                // The title sits 10.5% along P1 to P2 and 15 units above the row center. The
                // description is placed further along and 15 units below, so the two lines stack
                // inside the 84-unit row.
                lapItemContainer.NameText = new XFrameText(
                    lapText,
                    Vector2.Lerp(
                        Game.P1 + new Vector2(0, offset - 15),
                        Game.P2 + new Vector2(0, offset - 15),
                        0.105f))
                                           {
                                               Color =
                                                   laps[index] == trackTab.TrackData.LapCount
                                                       ? Game.Theme.HighlightColor
                                                       : Color.White,
                                               Alignment = XFrameAlignment.Center,
                                               Rotation = Rotation,
                                           };

                _scrollPanel.Add(
                    lapItemContainer.NameText,
                    new XSpriteBatchTextLoadingParameters(
                        "UI//minifont"));

                string description = "";
                // Maps each lap count to its bonus text. 1 shows the no-bonus string, and 2, 3 and
                // 5 show +5%, +10% and +15% to XP and credits.
                switch (laps[index])
                {
                    case 1:
                        description = Strings.no_bonus;
                        break;
                    case 2:
                        description = "+5% XP, +5% " + Strings.CREDITS_LOWER_CASE;
                        break;
                    case 3:
                        description = "+10% XP, +10% " + Strings.CREDITS_LOWER_CASE;
                        break;
                    case 5:
                        description = "+15% XP, +15% " + Strings.CREDITS_LOWER_CASE;
                        break;
                }
                lapItemContainer.DescriptionText = new XFrameText(
                    description,
                    Vector2.Lerp(
                        Game.P1 + new Vector2(0, offset + 15),
                        Game.P2 + new Vector2(0, offset + 15),
                        0.1575f))
                                                   {
                                                       // The description is dimmed to 85% white and is
                                                       // never highlighted, unlike the title.
                                                       Color = Color.White*0.85f,
                                                       Alignment = XFrameAlignment.Center,
                                                       Rotation = Rotation,
                                                   };

                _scrollPanel.Add(
                    lapItemContainer.DescriptionText,
                    new XSpriteBatchTextLoadingParameters(
                        "welmevia//menufont"));


                _itemContainers.Add(lapItemContainer);

                // 85 is one more than the 84-unit row height, which leaves a one-unit gap between
                // rows.
                offset += 85;
            }

            // After four rows, offset is 153 + 4×85 = 493. Adding 20 gives 513, so the placeholder
            // is 576 tall.
            offset += 20;
            // The zero-width placeholder at x 400 stretches the panel's content down past the last
            // row, so that row can be scrolled fully into view.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int) offset + 63)));


            // The panel is added to the screen only after all of its children are in place.
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            var back = new MenuLineItem(Strings.BACK, 1f) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;
            Add(back,
                new XSpriteBatchTextLoadingParameters(
                    "UI//smallfont"));
            // Registers Back as a menu line item. Selecting it closes the screen without changing
            // the lap count.
            AddMenuLineItem(back);
            // The InitialProperties cleanup and the scroll setting have to wait until the scene is
            // initialized.
            OnSceneInitialized += LapScreen_OnSceneInitialized;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the row whose background sent the tap. Tapping a row applies its lap count and
        /// closes the screen.
        /// </summary>
        private void Background_OnTapped(IXFrameInteractiveControl sender)
        {
            foreach (LapItemContainer lapItemContainer in _itemContainers)
            {
                if (lapItemContainer.Background == sender)
                {
                    lapItemContainer.BackgroundAnimator.Activate();

                    // The track data is updated before the profile preference is set and saved,
                    // all before Close is called.
                    _trackTab.TrackData.LapCount = lapItemContainer.LapCount;
                    Profile.GetProfile().PreferedLapCount = lapItemContainer.LapCount;
                    Profile.GetProfile().Serialize();

                    Close();
                    // Stops after the first match. Each background belongs to exactly one
                    // container.
                    break;
                }
            }
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }


        /// <summary>
        /// Runs after scene initialization. It removes every AnimatedTextButton key from
        /// InitialProperties and disables horizontal scrolling.
        /// </summary>
        private void LapScreen_OnSceneInitialized(Dalderel.Core.XScene scene)
        {
            // Matches are collected first, so InitialProperties is not changed while it is being
            // enumerated.
            var removeList = new List<IXFrameControl>();
            foreach (var pair in InitialProperties)
            {
                if (pair.Key is AnimatedTextButton)
                {
                    removeList.Add(pair.Key);
                }
            }
            foreach (IXFrameControl iXFrameControl in removeList)
            {
                InitialProperties.Remove(iXFrameControl);
            }
            _scrollPanel.ScrollHorizontal = false;
        }

        #endregion
    }
}
