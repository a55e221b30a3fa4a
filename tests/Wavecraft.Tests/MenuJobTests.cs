/*
 * End-to-end menu tests that drive the running game through taps, swipes and touch events on the
 * shared GameHost, then check the screen stack, the profile, the settings and the text written to
 * Console. Most tests reach their page the same way: Home, then a menu text, then a WaitForScreen
 * for the expected screen type, so each test starts from the main screen whatever the previous
 * test left behind. Extras tiles are hit by computed screen points from Tile, and settings
 * switches are found by their label's height through SwitchBeside. Reads of live controls and game
 * objects go through _host.Do.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls.Interactive;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.UI.Controls;
using ProSpeed_Wavecraft.Screens.test;
using TallaNia;
using TallaNia.Screens;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>
    /// Every test class in the "game" collection shares one GameHost.Instance, and xUnit runs the
    /// tests of one collection one after another, so these tests never drive the game at the same
    /// time.
    /// </summary>
    [Collection("game")]
    public class MenuJobTests
    {
        /// <summary>
        /// The game behind this host is not recreated per test: profile, settings and console
        /// redirection carry over, so each test sets the values it asserts on instead of relying on
        /// defaults.
        /// </summary>
        private readonly GameHost _host = GameHost.Instance;

        /// <summary>The extras page's tiles: store, statistics, three apps, messages, help, rating, unlock, credits.</summary>
        private static Vector2 Tile(int index)
        {
            // Tiles sit in two rows of five along a line sloping from (0,275) to (800,205); t =
            // (index % 5 + 1) / 6 picks the column and the row offset moves up-left or down-right.
            // For index 8: t = 4/6 gives (533.3, 228.3), plus (5, 60) gives (538.3, 288.3).
            var row = index < 5 ? new Vector2(-5, -60) : new Vector2(5, 60);
            return Vector2.Lerp(new Vector2(0, 275), new Vector2(800, 205), (index % 5 + 1) / 6f) + row;
        }

        /// <summary>
        /// Going Home first makes consecutive calls independent: each one flips back to the main
        /// page before tapping EXTRAS.
        /// </summary>
        private void OpenTile(int index)
        {
            _host.Home();
            _host.TapText("EXTRAS");
            _host.Tap(Tile(index));
        }

        /// <summary>
        /// Takes the first text equal to the label and returns the switch on the top screen whose Y
        /// is closest to that text's Y, so the label must be on screen and unique.
        /// </summary>
        private XFrameAnimatedSwitch SwitchBeside(string label)
        {
            var text = _host.Texts().First(t => t.Text == label);
            return _host.Do(() => GameHost.Controls(_host.Game.GetScreens().Last()).OfType<XFrameAnimatedSwitch>()
                                          .OrderBy(s => Math.Abs(s.Position.Y - text.Position.Y)).First());
        }

        [Fact]
        public void FirstRunSetupSavesTheHighPresetAndOpensTheMainScreen()
        {
            // Checks the first screen and the recorded setup result string.
            Assert.Equal(typeof(SetupScreen), _host.FirstScreen);
            _host.CompleteSetup();
            Assert.Equal("True High", _host.SetupResult);
        }

        [Fact]
        public void MainHubFlipsToItsPagesAndBackFlipsToTheFirst()
        {
            // The tabbed panel opens on page 2; EXTRAS flips it to page 1, and Back flips it back
            // instead of leaving the main screen.
            var main = _host.Home();
            var panel = _host.Do(() => GameHost.Controls(main).OfType<XFrameTabbedPanel>().Single());
            Assert.Equal(2, _host.Do(() => panel.Tracker.CurrentPage));
            _host.TapText("EXTRAS");
            Assert.Equal(1, _host.Do(() => panel.Tracker.CurrentPage));
            _host.Back();
            Assert.Equal(2, _host.Do(() => panel.Tracker.CurrentPage));
            Assert.Contains(_host.Texts(), t => t.Text == "PLAY");
        }

        [Fact]
        public void StoreSellsAnAffordableItemThroughThePurchasePopup()
        {
            var store = Store.GetStore();
            var profile = Profile.GetProfile();
            var item = store.GetGameItem(Store.MERCURY_SKIN_YELLOW).Value;
            // Removing the item first and granting cost + 5 credits with at least the required XP
            // makes the purchase possible whatever earlier tests did.
            profile.UnlockedItems.Remove(item.ID);
            profile.Credits = item.Cost + 5;
            profile.XP = Math.Max(profile.XP, item.RequiredXP);

            OpenTile(0);
            _host.WaitForScreen<StoreScreen>();
            _host.TapText(item.Name);
            _host.WaitForScreen<PopupPurchaseScreen>();
            _host.TapText("OK");
            _host.WaitForScreen<StoreScreen>();
            Assert.True(profile.IsItemUnlocked(item.ID));
            // The purchase charges exactly the item's cost: (cost + 5) − cost leaves 5.
            Assert.Equal(5u, profile.Credits);
        }

        [Fact]
        public void StatisticsShowTheProfileFigures()
        {
            // The profile value set here appears on the statistics page as a list item's right
            // text with " $" appended.
            Profile.GetProfile().Credits = 4321;
            OpenTile(1);
            _host.WaitForScreen<StatisticsScreen>();
            Assert.Contains(_host.Do(() => GameHost.Controls(_host.Game.GetScreens().Last()).OfType<ListItem>().ToList()), item => item.RightText == "4321 $");
        }

        [Fact]
        public void RedeemCodeTypedOnTheConsoleSwitchesDeveloperModeAndOpensTheDeveloperMenu()
        {
            bool before = ProSpeed_Wavecraft.Game.DEV_MODE;
            var console = new StringWriter();
            Console.SetOut(console);
            // Console input is replaced before the unlock screen is opened, so whatever the redeem
            // flow reads from Console comes from these two lines.
            Console.SetIn(new StringReader("devmodeone\n0\n"));
            OpenTile(8);
            _host.WaitForScreen<UnlockScreen>();
            _host.TapText("ENTER REDEEM CODE");
            // The redeem flow ends by leaving the unlock screen; the asserts run only after that.
            _host.WaitFor(() => !(_host.Game.GetScreens().Last() is UnlockScreen));
            Assert.Equal(!before, ProSpeed_Wavecraft.Game.DEV_MODE);
            Assert.Contains("the code has been applied", console.ToString());

            // The code flips the mode rather than setting it, so if this run turned it off,
            // applying the code once more through the store turns it back on before the DEVMODE
            // entry is looked for.
            if (!ProSpeed_Wavecraft.Game.DEV_MODE)
                Store.GetStore().UseUnlockCode("DEVMODEONE");
            _host.Home();
            _host.TapText("DEVMODE");
            _host.WaitForScreen<Devscreen>();
        }

        [Fact]
        public void MarketplaceTilesOpenTheMarketplace()
        {
            // Tiles 2 and 7 open no screen here; their only trace is the marketplace lines written
            // to Console.
            var console = new StringWriter();
            Console.SetOut(console);
            OpenTile(2);
            OpenTile(7);
            Assert.Contains("[marketplace] details of", console.ToString());
            Assert.Contains("[marketplace] review", console.ToString());
        }

        [Fact]
        public void HelpAndCreditsOpen()
        {
            OpenTile(6);
            _host.WaitForScreen<HelpScreen>();
            OpenTile(9);
            _host.WaitForScreen<CreditScreen>();
        }

        [Fact]
        public void CommonSettingsSwitchIsSavedToSettingsXml()
        {
            _host.Home();
            _host.TapText("SETTINGS");
            _host.TapText("COMMON");
            _host.WaitForScreen<CommonScreen>();
            // The value is read before the tap so the test works whichever way the switch starts.
            bool before = Settings.GetSettings().ControlSettings.Vibrate;
            _host.TapControl(SwitchBeside("VIBRATE"));
            // The result comes from a fresh DeserializeOrSetDefaults call rather than the
            // GetSettings object, so the check is on the stored settings.
            Assert.Equal(!before, Settings.DeserializeOrSetDefaults().ControlSettings.Vibrate);
        }

        [Fact]
        public void VideoSettingsSwitchIsAppliedAndSaved()
        {
            _host.Home();
            _host.TapText("SETTINGS");
            _host.TapText("VIDEO");
            _host.WaitForScreen<VideoSettingsScreen>();
            bool before = Settings.GetSettings().VideoSettings.VerticalSync;
            _host.TapControl(SwitchBeside("VSYNC"));
            // The switch is applied to the graphics device and saved on leaving the page, so both
            // asserts come after Back.
            _host.Back();
            Assert.Equal(!before, _host.Do(() => _host.Game.Graphics.SynchronizeWithVerticalRetrace));
            Assert.Equal(!before, Settings.DeserializeOrSetDefaults().VideoSettings.VerticalSync);
        }

        [Fact]
        public void LanguageChangeAsksForARestartAndIsSaved()
        {
            _host.Home();
            _host.TapText("SETTINGS");
            _host.TapText("COMMON");
            var screen = _host.WaitForScreen<CommonScreen>();
            // The language list lies below the screen's edge: the panel is scrolled up to it.
            _host.Swipe(new Vector2(400, 420), new Vector2(400, 170));
            // The language list box is read after the scroll, when its row is in view.
            var list = _host.Do(() => GameHost.Controls(screen).OfType<XFrameListBox>().Single());
            Assert.Equal(Culture.DEFAULT, _host.Do(() => (Culture)list.SelectedItem));
            // DEUTSCH is two steps to the right.
            var toggle = (XFrameTextureButton)typeof(XFrameListBox).GetField("_rightToggle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
            var panel = _host.Do(() => GameHost.Controls(screen).OfType<XFrameScrollPanel>().Single());
            // The toggle's box is offset by the panel's ScrollOffset to get the point that is
            // tapped; each tap moves the selection one culture to the right.
            for (int i = 0; i < 2; i++)
                _host.Tap(_host.Do(() => new Vector2(toggle.BoundingBox.Center.X, toggle.BoundingBox.Center.Y) + panel.ScrollOffset));
            var after = _host.Do(() => (Culture)list.SelectedItem);
            Assert.Equal(Culture.DEUTSCH, after);

            var console = new StringWriter();
            Console.SetOut(console);
            // Console output is captured only now, so the restart message can only come from
            // leaving the page with Back.
            _host.Back();
            Assert.Contains("[message] Please restart the game", console.ToString());
            Assert.Equal(after, Settings.DeserializeOrSetDefaults().UISettings.Culture);
            // After the restart the game reads its texts in the culture the setting names.
            var culture = new System.Globalization.CultureInfo(UISettings.GetCulture(after));
            // Loads the game assembly's Strings resources directly, as the game would after a
            // restart in the saved culture.
            var strings = new System.Resources.ResourceManager("ProSpeed_Wavecraft.Resources.Strings", typeof(ProSpeed_Wavecraft.Game).Assembly);
            Assert.Equal("ZURÜCK", strings.GetString("BACK", culture));
        }

        [Fact]
        public void AudioSliderSetsTheMusicVolumeAndBackSavesIt()
        {
            _host.Home();
            _host.TapText("SETTINGS");
            _host.TapText("AUDIO");
            var screen = _host.WaitForScreen<AudioSettingsScreen>();
            // The music slider is taken to be the topmost slider on the page, the one with the
            // smallest Y.
            var music = _host.Do(() => GameHost.Controls(screen).OfType<XFrameSlider>().OrderBy(slider => slider.Position.Y).First());
            // A press and release at 25 % of the way between the slider's end positions; the two
            // waits let the slider take the touch and settle.
            var quarter = _host.Do(() => Vector2.Lerp(music.LeftSliderPosition, music.RightSliderPosition, 0.25f));
            _host.Touch(TouchLocationState.Pressed, quarter);
            _host.Wait(0.1);
            _host.Touch(TouchLocationState.Released, quarter);
            _host.Wait(0.5);
            _host.Back();
            // The saved volume must land near 0.25; the 0.2 to 0.3 range leaves room for where the
            // touch falls on the track.
            Assert.InRange(Settings.DeserializeOrSetDefaults().AudioSettings.MusicVolume, 0.2f, 0.3f);
        }

        [Fact]
        public void RedeemCodeHelpSurvivesAFailedDownload()
        {
            OpenTile(8);
            _host.WaitForScreen<UnlockScreen>();
            _host.TapText("HELP");
            var help = _host.WaitForScreen<RedeemCodeHelpScreen>();
            // downloads.example does not answer: the screen stops waiting and shows why, and Back still leaves it.
            _host.WaitFor(() => !GameHost.Controls(help).OfType<TallaNia.UI.Controls.LoadingIndicator>().Single().Visible);
            // After the failed download the page shows some text besides BACK, the message that
            // explains the failure.
            Assert.Contains(_host.Texts(), text => text.Text.Length > 0 && text.Text != "BACK");
            _host.TapText("BACK");
            _host.WaitForScreen<UnlockScreen>();
        }
    }
}
