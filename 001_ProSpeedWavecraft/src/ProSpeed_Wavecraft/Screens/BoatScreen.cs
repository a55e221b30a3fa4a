/*
 * Shows the boat selection menu: a tabbed panel with one BoatTab for each entry of
 * Constants.GetAllBoats(), opened at the profile's preferred boat index, plus Play, Tune, Skins
 * and Back items. Tracker_OnFlipEnded enables or dims Play, Tune and Skins depending on whether
 * the current boat's item is unlocked in the profile. It runs after each page flip, when the
 * screen starts enabling or uncovering, and when the game is activated again. Play saves the
 * current page as the preferred boat and loads the race scene with the track and boat, while Tune
 * and Skins open their own screens for that same boat.
 */
namespace ProSpeed_Wavecraft.Screens
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Dalderel.Camera;
    using Dalderel.Core;
    using Dalderel.Entities;
    using Dalderel.LoadingParameters;
    using Dalderel.ScreenManagement;
    using Dalderel.XFrame.Container;
    using Dalderel.XFrame.Helper;
    using global::ProSpeed_Wavecraft.Elements;
    using global::ProSpeed_Wavecraft.UI.Controls;

    public class BoatScreen : MenuBaseScreen
    {
        private readonly MenuLineItem _back;
        private readonly MenuLineItem _play;
        private readonly MenuLineItem _skins;
        private readonly XFrameTabbedPanel _tabbedPanel;
        private readonly TrackData _trackData;
        private readonly MenuLineItem _tune;

        public BoatScreen(TrackData trackData)
            : base(Strings.BOAT_SELECTION, false)
        {
            _trackData = trackData;
            // Opens on the page that the Play handler last saved as PreferedBoatIndex.
            _tabbedPanel = new XFrameTabbedPanel(Profile.GetProfile().PreferedBoatIndex) { DrawOderIndex = 50 };
            _tabbedPanel.Tracker.OnFlipEnded += Tracker_OnFlipEnded;
            Add(_tabbedPanel);
            Add(new XRenderStateGuard { DrawOderIndex = 9, BlendState = BlendState.AlphaBlend});
            // Tabs are added in the order of Constants.GetAllBoats(), so page index i is boat i.
            // This is what lets Play store Tracker.CurrentPage as the preferred boat index and the
            // constructor reopen that page later.
            for (int i = 0; i < Constants.GetAllBoats().Count; i++)
            {
                BoatData boat = Constants.GetAllBoats()[i];

                var bt = new BoatTab(800, 480, boat, Rotation, _tabbedPanel) { DrawOderIndex = i };

                _tabbedPanel.Add(bt);
            }

            // The second constructor argument runs from -4 for Play down to -1 for Back. Only Play
            // starts blinking and plays MenuSound02 when selected.
            _play = new MenuLineItem(Strings.PLAY, -4)
                        {
                            Rotation = Rotation,
                            Color = Color.White,
                            Blink = true,
                            SFX = MenuSound02
                        };
            _play.OnSelected += _play_OnSelected;

            Add(_play,
                new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_play);

            _tune = new MenuLineItem(Strings.TUNE, -3)
                        {
                            Rotation = Rotation,
                            Color = Color.White
                        };
            _tune.OnSelected += _tune_OnSelected;

            Add(_tune,
                new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_tune);

            _skins = new MenuLineItem(Strings.SKINS, -2)
                         {
                             Rotation = Rotation,
                             Color = Color.White
                         };
            _skins.OnSelected += _skins_OnSelected;

            Add(_skins,
                new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_skins);


            _back = new MenuLineItem(Strings.BACK, -1) { Rotation = Rotation };
            _back.OnSelected += _back_OnSelected;

            Add(_back,
                new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_back);

            // Scene initialization hooks the game's Activated event and places the camera. The
            // other two handlers rerun the lock check whenever the screen starts enabling or
            // uncovering.
            OnSceneInitialized += BoatScreen_OnSceneInitialized;

            OnScreenStartedEnabling += BoatScreen_OnScreenStartedEnabling;

            OnScreenStartedUncovering += BoatScreen_OnScreenStartedUncovering;
        }

        private void _back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        private void _skins_OnSelected(AnimatedTextButton button)
        {
            // Skins and Tune both read the boat from the panel's current page cast to BoatTab. The
            // cast holds because the constructor adds only BoatTab pages to the panel.
            var bs = new BoatSkinScreen(_trackData, ((BoatTab)_tabbedPanel.CurrentPage).BoatData);
            Game.AddScreen(bs);
        }

        private void _tune_OnSelected(AnimatedTextButton button)
        {
            // Tune goes through XLoadingScreen, which is given BoatTuneScreen's type and the
            // parameter array (track, boat), whereas Skins adds its screen to the game directly.
            XLoadingScreen.Load(Game, false, new[] { new InstanceParameters { Type = typeof(BoatTuneScreen), Parameters = new object[] { _trackData, ((BoatTab)_tabbedPanel.CurrentPage).BoatData } } });
        }

        private void _play_OnSelected(AnimatedTextButton button)
        {
            Profile profile = Profile.GetProfile();
            // The page index is saved before loading, so the next BoatScreen opens on this boat.
            profile.PreferedBoatIndex = _tabbedPanel.Tracker.CurrentPage;
            profile.Serialize();
            LoadingScreen.Load(Game, true, new[] { new InstanceParameters { Type = typeof(GameScene), Parameters = new object[] { _trackData, ((BoatTab)_tabbedPanel.CurrentPage).BoatData } } });
        }

        private void BoatScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            Tracker_OnFlipEnded(_tabbedPanel.Tracker);
        }

        private void BoatScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            Tracker_OnFlipEnded(_tabbedPanel.Tracker);
        }


        private void Tracker_OnFlipEnded(PageFlipTracker tracker)
        {
            // Example: if the current boat's ItemID is not unlocked, Blink and InputActive become
            // false and Play, Tune and Skins are drawn at half-opacity white (Color.White * 0.5f).
            // An unlocked boat restores full white and input. Back is never touched here, so it
            // always stays usable.
            _play.Blink = Profile.GetProfile().IsItemUnlocked(((BoatTab)_tabbedPanel.CurrentPage).BoatData.ItemID);
            _play.InputActive = _play.Blink;
            _play.DefaultColor = _play.InputActive ? Color.White : Color.White * 0.5f;
            _tune.InputActive = _play.InputActive;
            _tune.DefaultColor = _tune.InputActive ? Color.White : Color.White * 0.5f;
            _skins.InputActive = _play.InputActive;
            _skins.DefaultColor = _skins.InputActive ? Color.White : Color.White * 0.5f;
        }

        /// <summary>
        /// Casts the scene's owner to this game's Game class to subscribe to Activated; Unload
        /// removes that handler again.
        /// </summary>
        private void BoatScreen_OnSceneInitialized(XScene scene)
        {
            ((Game)((XGameScreen)scene).Game).Activated += Game_Activated;
            ((XTargetCamera) Camera).Position = new Vector3(0,5,10);
        }

        /// <summary>
        /// Refreshes the item states each time the game is activated again.
        /// </summary>
        private void Game_Activated(object sender, EventArgs e)
        {
            Tracker_OnFlipEnded(_tabbedPanel.Tracker);
        }

        /// <summary>
        /// Detaches Game_Activated before the base unload, so the game's event no longer refers to
        /// this screen after it is gone.
        /// </summary>
        public override void Unload()
        {
            ((Game)Game).Activated -= Game_Activated;

            base.Unload();
        }
    }
}
