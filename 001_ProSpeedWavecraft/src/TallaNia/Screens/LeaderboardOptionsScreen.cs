/*
 * Builds a menu where the player picks a track, a score scope and a time frame, then opens
 * LeaderboardScreen with those choices. The constructor places a label and a list box for each
 * option inside a scroll panel, and adds View and Back menu items to the screen itself. When the
 * scene initializes, each list's selected index is restored from the saved Profile. Selecting View
 * turns the three indices into score-search enums, writes the indices back to the profile, and
 * loads LeaderboardScreen. The track argument is passed only when a specific track is chosen.
 */
using System;
using TallaNia.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Controls;
using TallaNia.UI.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.Input;
using Pridavex.CoreSocial.API.Model;
using Dalderel.LoadingParameters;
using Dalderel.Core.Debug;
using Dalderel.Core;

namespace TallaNia.Screens
{
    public class LeaderboardOptionsScreen : MenuBaseScreen
    {

        /// <summary>
        /// Holds the labels, the three list boxes and a sizing placeholder; the View and Back items
        /// sit outside it.
        /// </summary>
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// Index 0 is Worldwide, 1 is National, 2 is Friends; _view_OnSelected maps these indices
        /// to enums, so the item order must stay in step with that mapping.
        /// </summary>
        private readonly XFrameListBox _scopeList;
        /// <summary>
        /// Index 0 is the ALL string and every later index holds a TrackData, so the selected index
        /// doubles as a track-or-all flag.
        /// </summary>
        private readonly XFrameListBox _levelList;
        /// <summary>
        /// Indices 0 to 3 match the cases of the time-scope switch in _view_OnSelected.
        /// </summary>
        private readonly XFrameListBox _timeFrameList;
        private readonly MenuLineItem _view;

        public LeaderboardOptionsScreen()
            : base(Strings.LEADERBOARD_OPTIONS, true)
        {
            _scrollPanel = new XFrameScrollPanel();
            _scrollPanel.ScrollbarColor = ProSpeed_Wavecraft.Game.Theme.FordergroundColor * 0.65f;
            Add(_scrollPanel, new XTextureLoadingParameters("UI/scrollbar", "ui/scrollbarcorner"));

            // Each label sits 55 below the running y and each list 75 below its label, so y runs
            // 153, 208, 283, 338, 413, 468 and reaches 543 after the last list.
            float y = 153;
            XFrameText text = new XFrameText(Strings.TRACK, new Vector2(400, y));
            text.Rotation = MenuBaseScreen.Rotation;
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI/MiniFont"));
            y += 55;

            _levelList = new XFrameListBox(new Vector2(400, y));
            _levelList.Rotation = MenuBaseScreen.Rotation;
            // When a list's left or right toggle is used, its selection animates from the theme
            // highlight colour to white; the other two lists repeat the same setup.
            _levelList.LeftToogleSelectionAnimator.AnimateColor = true;
            _levelList.LeftToogleSelectionAnimator.StartColor = Theme.HighlightColor;
            _levelList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _levelList.RightToogleSelectionAnimator.AnimateColor = true;
            _levelList.RightToogleSelectionAnimator.StartColor = Theme.HighlightColor;
            _levelList.RightToogleSelectionAnimator.EndColor = Color.White;
            // Added first so it takes index 0 and the tracks start at index 1, which the index
            // check in _view_OnSelected depends on.
            _levelList.Add(Strings.ALL);
            foreach (TrackData data in Constants.GetAllTracks())
            {
                _levelList.Add(data);
            }
            // All three lists share these two handlers, which only play a click sound whichever
            // list raised them.
            _levelList.OnNextButtonTapped += scopeList_OnNextButtonTapped;
            _levelList.OnPreviousButtonTapped += scopeList_OnPreviousButtonTapped;

            y += 75;

            _scrollPanel.Add(_levelList, new XFrameSpriteBatchListBoxLoadingParameters("UI/Textbox", "UI/slideTextBoxButton", "UI/smallfont"));

            text = new XFrameText(Strings.SCOPE, new Vector2(400, y));
            text.Rotation = MenuBaseScreen.Rotation;
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI/MiniFont"));
            y += 55;

            _scopeList = new XFrameListBox(new Vector2(400, y));
            _scopeList.Rotation = MenuBaseScreen.Rotation;
            _scopeList.LeftToogleSelectionAnimator.AnimateColor = true;
            _scopeList.LeftToogleSelectionAnimator.StartColor = Theme.HighlightColor;
            _scopeList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _scopeList.RightToogleSelectionAnimator.AnimateColor = true;
            _scopeList.RightToogleSelectionAnimator.StartColor = Theme.HighlightColor;
            _scopeList.RightToogleSelectionAnimator.EndColor = Color.White;
            _scopeList.Add(Strings.WORLDWIDE);
            _scopeList.Add(Strings.NATIONAL);
            _scopeList.Add(Strings.FRIENDS);
            _scopeList.OnNextButtonTapped += scopeList_OnNextButtonTapped;
            _scopeList.OnPreviousButtonTapped += scopeList_OnPreviousButtonTapped;

            y += 75;

            _scrollPanel.Add(_scopeList, new XFrameSpriteBatchListBoxLoadingParameters("UI/Textbox", "UI/slideTextBoxButton", "UI/smallfont"));

            text = new XFrameText(Strings.TIME_FRAME, new Vector2(400, y));
            text.Rotation = MenuBaseScreen.Rotation;
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI/MiniFont"));
            y += 55;

            _timeFrameList = new XFrameListBox(new Vector2(400, y));
            _timeFrameList.Rotation = MenuBaseScreen.Rotation;
            _timeFrameList.LeftToogleSelectionAnimator.AnimateColor = true;
            _timeFrameList.LeftToogleSelectionAnimator.StartColor = Theme.HighlightColor;
            _timeFrameList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _timeFrameList.RightToogleSelectionAnimator.AnimateColor = true;
            _timeFrameList.RightToogleSelectionAnimator.StartColor = Theme.HighlightColor;
            _timeFrameList.RightToogleSelectionAnimator.EndColor = Color.White;
            _timeFrameList.Add(Strings.ALL_TIME);
            _timeFrameList.Add(Strings.LAST_30_DAYS);
            _timeFrameList.Add(Strings.LAST_7_DAYS);
            _timeFrameList.Add(Strings.LAST_24_HOURS);
            _timeFrameList.OnNextButtonTapped += scopeList_OnNextButtonTapped;
            _timeFrameList.OnPreviousButtonTapped += scopeList_OnPreviousButtonTapped;

            _scrollPanel.Add(_timeFrameList, new XFrameSpriteBatchListBoxLoadingParameters("UI/Textbox", "UI/slideTextBoxButton", "UI/smallfont"));
            y += 75;

            y += 20;
            // With the extra 20, y is 563, so this zero-width rectangle spans from 0 to 626 and
            // marks how far the panel's content reaches below the last list.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)y + 63)));


            _view = new MenuLineItem(Strings.VIEW, 1);
            _view.Rotation = MenuBaseScreen.Rotation;
            _view.Color = Color.White;
            _view.Blink = true;
            _view.SFX = MenuBaseScreen.MenuSound02;
            _view.OnSelected += _view_OnSelected;
            Add(_view, new XSpriteBatchTextLoadingParameters("UI/smallfont"));
            AddMenuLineItem(_view);
            MenuLineItem back = new MenuLineItem(Strings.BACK, -2);
            back.Rotation = MenuBaseScreen.Rotation;
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI/smallfont"));
            AddMenuLineItem(back);

            // Restoring the saved indices waits for scene initialization rather than running here
            // in the constructor.
            this.OnSceneInitialized += LeaderboardOptionsScreen_OnSceneInitialized;

        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// Runs when View is chosen. It derives the leaderboard query from the current list
        /// indices, saves those indices to the profile, then loads LeaderboardScreen, adding a
        /// fourth parameter only when a track is selected.
        /// </summary>
        private void _view_OnSelected(AnimatedTextButton button)
        {

            // Both scopes come from the one scope list: index 0 gives Worldwide and Overall, index
            // 1 gives Local and Overall, index 2 gives Worldwide and Buddies.
            ScoreSearchListCountryScope countryScope = _scopeList.ItemIndex == 1 ? ScoreSearchListCountryScope.Local : ScoreSearchListCountryScope.Worldwide;
            ScoreSearchListSocialScope socialScope = _scopeList.ItemIndex == 2 ? ScoreSearchListSocialScope.Buddies : ScoreSearchListSocialScope.Overall;
            // This initial value also stands for any index outside 0 to 3, since the switch has no
            // default case.
            ScoreSearchListTimeScope timeScope = ScoreSearchListTimeScope.GlobalAllTimes;

            switch (_timeFrameList.ItemIndex)
            {
                case 0:
                    timeScope = ScoreSearchListTimeScope.GlobalAllTimes;
                    break;
                case 1:
                    timeScope = ScoreSearchListTimeScope.GlobalLast30Days;
                    break;
                case 2:
                    timeScope = ScoreSearchListTimeScope.GlobalLast7Days;
                    break;
                case 3:
                    timeScope = ScoreSearchListTimeScope.GlobalLast24Hours;
                    break;
            }

            // The indices are written before loading, so
            // LeaderboardOptionsScreen_OnSceneInitialized can bring back the same choices on a
            // later visit.
            Profile profile = Profile.GetProfile();
            profile.PreferedLeaderboardScopeIndex = _scopeList.ItemIndex;
            profile.PreferedLeaderboardTimeScopeIndex = _timeFrameList.ItemIndex;
            profile.PreferedLeaderboardTrackIndex = _levelList.ItemIndex;
            profile.Serialize();

            // An index of 1 or more can only be a TrackData entry, which makes the cast below
            // valid; the track's LevelIndex gives the default mode that is passed as the fourth
            // parameter.
            if (_levelList.ItemIndex >= 1)
            {
                XLoadingScreen.Load(Game, false, new InstanceParameters()
                {
                    Type = typeof(LeaderboardScreen),
                    Parameters = new object[]
                        {
                            countryScope,
                            timeScope,
                            socialScope,
                            TrackData.GetDefaultMode(((TrackData)_levelList.SelectedItem).LevelIndex)
                        }
                });
            }
            else
            {
                XLoadingScreen.Load(Game, false, new InstanceParameters()
                {
                    Type = typeof(LeaderboardScreen),
                    Parameters = new object[]
                        {
                            countryScope,
                            timeScope,
                            socialScope,
                        }
                });
            }

        }
        /// <summary>
        /// Plays the menu click only if MenuSound01 is loaded, so a missing sound simply stays
        /// silent.
        /// </summary>
        private void scopeList_OnPreviousButtonTapped(IXFrameInteractiveControl listbox)
        {
            if (MenuBaseScreen.MenuSound01 != null)
            {
                MenuBaseScreen.MenuSound01.Play();
            }
        }

        private void scopeList_OnNextButtonTapped(IXFrameInteractiveControl listbox)
        {
            if (MenuBaseScreen.MenuSound01 != null)
            {
                MenuBaseScreen.MenuSound01.Play();
            }
        }

        /// <summary>
        /// Copies the three stored indices back into the lists, which undoes what _view_OnSelected
        /// saved.
        /// </summary>
        private void LeaderboardOptionsScreen_OnSceneInitialized(XScene scene)
        {
            Profile profile = Profile.GetProfile();
            _scopeList.ItemIndex = profile.PreferedLeaderboardScopeIndex;
            _timeFrameList.ItemIndex = profile.PreferedLeaderboardTimeScopeIndex;
            _levelList.ItemIndex =profile.PreferedLeaderboardTrackIndex;
        }

    }
}
