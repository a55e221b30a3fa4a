/*
 * Lets the player pick a track from a tabbed, page-flipping panel of track tabs, with a next item
 * and a back item. Game mode and lap count stay the same on every tab: a change on one tab is
 * copied to all the others. The next item is enabled only when the profile's XP reaches the
 * current track's required XP. This check reruns after each page flip, on game activation, and
 * when the screen is enabled or uncovered. Choosing next saves the page index in the profile and
 * loads the boat screen for that track.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Container;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.ScreenManagement;
using Dalderel.Core;
using System.Collections.Generic;
using Dalderel.XFrame.Helper;
#endregion

namespace ProSpeed_Wavecraft.Screens
{
    public class TrackScreen : MenuBaseScreen
    {
        private readonly XFrameTabbedPanel _tabbedPanel;
        private readonly MenuLineItem play;
        private List<TrackTab> _tabs = new List<TrackTab>();

        public TrackScreen()
            : base(Strings.TRACK_SELECTION, false)
        {
            // Opens on the page last saved by play_OnSelected.
            _tabbedPanel = new XFrameTabbedPanel(Profile.GetProfile().PreferedTrackIndex);
            _tabbedPanel.Tracker.OnFlipEnded += new FlipEnded(Tracker_OnFlipEnded);
            Add(_tabbedPanel);

            // Tracks are added from last to first, while DrawOderIndex keeps each track's original
            // index. With three tracks, the tabs are added for indices 2, 1 and 0, and _tabs holds
            // them in that order too.
            for (int i = Constants.GetAllTracks().Count - 1; i >= 0; i--)
            {
                TrackData track = Constants.GetAllTracks()[i];
                TrackTab page = new TrackTab(800, 480, Rotation, track, _tabbedPanel)
                {
                    DrawOderIndex = i
                };
                _tabbedPanel.Add(page);
                page.OnLapCountChanged += new TrackTab.LapCountChanged(page_OnLapCountChanged);
                page.OnModeChanged += new TrackTab.ModeChanged(page_OnModeChanged);
                _tabs.Add(page);
            }

            // The Blink value set here is overwritten by Tracker_OnFlipEnded, which decides both
            // blinking and input from the XP check.
            play = new MenuLineItem(Strings.NEXT, 1.0f)
            {
                Rotation = Rotation,
                Color = Color.White,
                Blink = true,
                SFX = MenuBaseScreen.MenuSound02
            };
            play.OnSelected += new AnimatedTextButtonSelected(play_OnSelected);

            Add(play, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(play);

            this.OnSceneInitialized += new XScene.SceneInitialized(TrackScreen_OnSceneInitialized);
            this.OnScreenStartedEnabling += new ScreenStartedEnabling(TrackScreen_OnScreenStartedEnabling);
            this.OnScreenStartedUncovering += new ScreenStartedUncovering(TrackScreen_OnScreenStartedUncovering);

            MenuLineItem back = new MenuLineItem(Strings.BACK, -2.0f)
            {
                Rotation = Rotation
            };
            back.OnSelected += new AnimatedTextButtonSelected(back_OnSelected);
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(back);
           
        }

        /// <summary>
        /// Copies the changed tab's game mode into every other tab and refreshes it. The source tab
        /// is skipped because it already holds the new value, and page_OnLapCountChanged follows
        /// the same pattern for lap counts.
        /// </summary>
        void page_OnModeChanged(TrackTab tab)
        {
            foreach (TrackTab _tab in _tabs)
            {
                if (_tab != tab) // set all  to same mode
                {
                    _tab.TrackData.GameMode = tab.TrackData.GameMode;
                    _tab.UpdateMode();
                }
            }
        }

        void page_OnLapCountChanged(TrackTab tab)
        {
            foreach (TrackTab _tab in _tabs)
            {
                if (_tab != tab) // adapt all extra laps
                {
                    _tab.TrackData.LapCount = tab.TrackData.LapCount;
                    _tab.UpdateLapCount();
                }
            }
        }

        private void play_OnSelected(AnimatedTextButton button)
        {
            // Tracker.CurrentPage is the page index saved for next time. _tabbedPanel.CurrentPage
            // is the tab object whose TrackData is handed to the boat screen.
            Profile.GetProfile().PreferedTrackIndex = _tabbedPanel.Tracker.CurrentPage;
            Profile.GetProfile().Serialize();

            XLoadingScreen.Load(Game, false, new InstanceParameters()
            {
                Type = typeof(BoatScreen),
                Parameters = new object[] { (_tabbedPanel.CurrentPage as TrackTab).TrackData }
            });
        }

        void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }
        public override void Unload()
        {
            // Pairs with the subscription in TrackScreen_OnSceneInitialized so the game's
            // Activated event stops calling into an unloaded screen. A new delegate for the same
            // method and target removes the earlier one.
            Game.Activated -= new System.EventHandler<System.EventArgs>(Game_Activated);
            base.Unload();
        }

        private void TrackScreen_OnSceneInitialized(XScene scene)
        {
            Game.Activated += new System.EventHandler<System.EventArgs>(Game_Activated);

        }

        void Game_Activated(object sender, System.EventArgs e)
        {
            Tracker_OnFlipEnded(_tabbedPanel.Tracker);
        }

        /// <summary>
        /// Enabling and uncovering also rerun the check, so the next item reflects the current
        /// profile whenever this screen shows again.
        /// </summary>
        void TrackScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            Tracker_OnFlipEnded(_tabbedPanel.Tracker);
        }

        void TrackScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            Tracker_OnFlipEnded(_tabbedPanel.Tracker);
        }

        /// <summary>
        /// Example: with XP 500 and RequiredXP 800, Blink and InputActive both become false and the
        /// colour drops to half of DefaultColor. XP of 800 or more restores full colour, blinking
        /// and input.
        /// </summary>
        void Tracker_OnFlipEnded(PageFlipTracker tracker)
        {
            play.Blink = Profile.GetProfile().XP >= (_tabbedPanel.CurrentPage as TrackTab).TrackData.RequiredXP;
            play.InputActive = play.Blink;
            ((XFrameControl)play).Color = (play.InputActive ? play.DefaultColor : play.DefaultColor * 0.5f);
        }
    }
}
