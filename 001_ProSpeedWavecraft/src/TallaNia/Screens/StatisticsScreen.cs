/*
 * Builds a read-only statistics screen from a vertical scroll panel of label/value rows read from
 * the current profile. The rows give the profile totals, then one usage count per boat and per
 * track, then pickup counts, airtime and perfect races. Each row is an 820×50 ListItem centered at
 * x 400, placed 55 units below the one before. A placeholder after the last row sets the
 * scrollable height. A final pass recolors every row by its position in the list, and row
 * selection does nothing, so only Back leaves the screen. After scene initialization, horizontal
 * scrolling is turned off and every row is removed from InitialProperties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TallaNia.Elements;
using TallaNia.UI;
using TallaNia.UI.Controls;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace TallaNia.Screens
{
    public class StatisticsScreen : MenuBaseScreen
    {
        #region Fields

        /// <summary>
        /// Every statistic row lives here, along with the placeholder that sets its content height.
        /// </summary>
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// All rows in display order. The final color pass and the InitialProperties cleanup both
        /// use it.
        /// </summary>
        private readonly List<ListItem> _items = new List<ListItem>();

        #endregion

        #region Constructors and Destructors

        public StatisticsScreen()
            : base(Strings.STATISTICS, true)
        {
            // 70 / 2 is integer division giving 35, so position1 is (0, 35) and position2 is (800,
            // -35).
            var position1 = new Vector2(0, 70 / 2);
            // Lerp at 0.5 between the two positions gives (400, 0). Adding (0, offset) centers
            // every row horizontally at the row's y.
            var position2 = new Vector2(800, -70 / 2);

            _scrollPanel = new XFrameScrollPanel
                           {
                               ScrollbarColor =
                                   Game.Theme.FordergroundColor * 0.65f
                           };
            // The panel goes onto the screen first, and rows are added to it afterwards.
            Add(_scrollPanel,
                new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            // Vertical position of the first row. Each later row adds 55.
            float offset = 153;


            // The first row shows credits, with a " $" suffix after the profile's credit count.
            var meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            // This color is only provisional. The loop near the end reassigns DefaultColor for
            // every row by its index in _items.
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // The parameters are row texture, font, label text, value text and an empty final
            // string.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.CREDITS + " ",
                    Profile.GetProfile().Credits.ToString() + " $",
                    ""));
            _items.Add(meContainer);

            // 55 is the 50-unit row height plus a 5-unit gap.
            offset += 55;


            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // The XP row uses a literal "XP" label instead of a localized string.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    "XP",
                    Profile.GetProfile().XP.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // Shows how many unlocked items there are, not which ones.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.unlocked_items,
                    Profile.GetProfile().UnlockedItems.Count.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // Played games is shown as a plain integer count.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.played_games,
                    Profile.GetProfile().PlayedGames.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // The stored value goes through TimeSpan.FromSeconds and is formatted as
            // hours:minutes:seconds, so a value of 3725 is shown as 01:02:05.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.play_time,
                    TimeSpan.FromSeconds(
                        Profile.GetProfile().PlayedTimeInMS).ToString(
                            "hh\\:mm\\:ss"),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // The gold, silver and bronze award counts follow as three consecutive rows.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.gold_awards,
                    Profile.GetProfile().GoldAwards.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.silver_awards,
                    Profile.GetProfile().SilverAwards.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.bronze_awards,
                    Profile.GetProfile().BronzeAwards.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;


            // Adds one row per boat from Constants.GetAllBoats. The list is fetched again on every
            // iteration.
            for (int index = 0; index < Constants.GetAllBoats().Count; index++)
            {
                BoatData boatData = Constants.GetAllBoats()[index];
                meContainer = new ListItem(
                    new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                    new Vector2(820, 50),
                    50,
                    50,
                    50, _scrollPanel);
                meContainer.Rotation = Rotation;

                // Colors here follow the loop index, not the row's overall position. The final
                // pass overrides them.
                meContainer.DefaultColor = index%2 == 1 ? Game.Theme.ListItemColor2 : Game.Theme.ListItemColor1;
                _scrollPanel.Add(
                    meContainer,
                    new ListItemLoadingParameters(
                        "ui//listitem",
                        "ui//minifont",
                        boatData.Name,
                        "used " + (Profile.GetProfile().PlayedBoats.ContainsKey(boatData.ItemID)
                                          ? Profile.GetProfile().PlayedBoats[boatData.ItemID].ToString()
                                          : "0") + " " + Strings.times,
                        ""));
                _items.Add(meContainer);
                offset += 55;
            }

            // Adds one row per track from Constants.GetAllTracks, using the same layout as the
            // boat rows.
            for (int index = 0; index < Constants.GetAllTracks().Count; index++)
            {
                TrackData trackData = Constants.GetAllTracks()[index];
                meContainer = new ListItem(
                    new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                    new Vector2(820, 50),
                    50,
                    50,
                    50, _scrollPanel);
                meContainer.Rotation = Rotation;

                meContainer.DefaultColor = index % 2 == 1 ? Game.Theme.ListItemColor2 : Game.Theme.ListItemColor1;
                _scrollPanel.Add(
                    meContainer,
                    new ListItemLoadingParameters(
                        "ui//listitem",
                        "ui//minifont",
                        trackData.Name,
                        Strings.played + " " + (Profile.GetProfile().PlayedTracks.ContainsKey(trackData.LevelIndex)
                                          ? Profile.GetProfile().PlayedTracks[trackData.LevelIndex].ToString()
                                          : "0") + " " + Strings.times,
                        ""));
                _items.Add(meContainer);
                offset += 55;
            }

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // After the boat and track rows come the pickup totals, starting with nitro.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.catched_nitro_pickups,
                    Profile.GetProfile().NitroItems.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // Caught mines come from the profile's MineItems counter.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.catched_mines,
                    Profile.GetProfile().MineItems.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // Caught XP pickups come from XPItems.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.catched_XP_pickups,
                    Profile.GetProfile().XPItems.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;
            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // Caught credit pickups come from CreditItems.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.catched_credit_pickups,
                    Profile.GetProfile().CreditItems.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;
            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // Caught surprise pickups come from SurpriseItems.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.catched_surprise_pickups,
                    Profile.GetProfile().SurpriseItems.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;
            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // Caught time-bonus pickups come from TimeItems.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.catched_time_bonus_pickups,
                    Profile.GetProfile().TimeItems.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor1;
            // Airtime also goes through TimeSpan.FromSeconds, but it uses Constants.TimeFormatter
            // instead of the fixed hh:mm:ss pattern used for play time.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.airtime,
                    TimeSpan.FromSeconds(
                        Profile.GetProfile().AirTimeInMS).ToString(Constants.TimeFormatter),
                    ""));
            _items.Add(meContainer);
            offset += 55;
            meContainer = new ListItem(
                new Vector2(0, offset) + Vector2.Lerp(position1, position2, 0.5f),
                new Vector2(820, 50),
                50,
                50,
                50, _scrollPanel);
            meContainer.Rotation = Rotation;
            meContainer.DefaultColor = Game.Theme.ListItemColor2;
            // Perfect races is the last row in the list.
            _scrollPanel.Add(
                meContainer,
                new ListItemLoadingParameters(
                    "ui//listitem",
                    "ui//minifont",
                    Strings.perfect_races,
                    Profile.GetProfile().PerfectRaces.ToString(),
                    ""));
            _items.Add(meContainer);
            offset += 55;

            // There are 16 fixed rows, so with B boats and T tracks offset is now 153 + 55×(16 + B
            // + T) + 20. The placeholder height adds another 63.
            offset += 20;
            // The zero-width placeholder extends the panel's content so the last row can scroll
            // fully into view.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)offset + 63)));


            // Final pass over all rows. IndexOf gives each row's position in _items, so colors
            // alternate across the whole list regardless of section.
            foreach (ListItem item in _items)
            {
                // Every row is subscribed to a handler with an empty body, so selecting a row has
                // no effect.
                item.OnSelected += listItem_OnSelected;
                item.DefaultColor = _items.IndexOf(item) % 2 == 0 ? Game.Theme.ListItemColor1 : Game.Theme.ListItemColor2;
            }


            // Back is a menu line item outside the scroll panel, and it is the only way to close
            // the screen.
            var back = new MenuLineItem(Strings.BACK, 1) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;
            Add(back,
                new XSpriteBatchTextLoadingParameters(
                    "UI//smallfont"));
            AddMenuLineItem(back);
            // The scroll and InitialProperties changes are deferred until the scene has been
            // initialized.
            OnSceneInitialized += StatisticsScreen_OnSceneInitialized;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Receives selections from every statistic row and does nothing with them.
        /// </summary>
        private void listItem_OnSelected(AnimatedTextureButton button)
        {
            // empty
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }


        /// <summary>
        /// Runs after scene initialization. It disables horizontal scrolling and removes each row's
        /// entry from InitialProperties.
        /// </summary>
        private void StatisticsScreen_OnSceneInitialized(Dalderel.Core.XScene scene)
        {
            _scrollPanel.ScrollHorizontal = false;
            foreach (ListItem item in _items)
            {
                // Only rows that have an entry are removed. Other controls, such as the Back item,
                // keep theirs.
                if (InitialProperties.ContainsKey(item))
                {
                    InitialProperties.Remove(item);
                }
            }
        }

        #endregion
    }
}
