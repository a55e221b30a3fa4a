/*
 * Builds a scrollable video options menu whose switches and option lists start from the values in
 * Settings.GetSettings() and write back into them. Each switch handler stores its new state in
 * VideoSettings as soon as it is toggled. The antialiasing, true colour and vertical sync handlers
 * also push the change to Game.Graphics and apply it at once. The four option lists are set from
 * the stored settings whenever the screen starts enabling, and their choices are written back only
 * in Close, which then serializes the settings. Scroll panel children are snapshotted when the
 * scene initializes, and that snapshot is reapplied on every enabling.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dalderel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.UI;
using ProSpeed_Wavecraft.UI.Controls;

namespace ProSpeed_Wavecraft.Screens
{
    public class VideoSettingsScreen : MenuBaseScreen
    {
        /// <summary>
        /// Option lists. Their item order must match both the enum-to-index switches in
        /// VideoSettingsScreen_OnScreenStartedEnabling and the enum casts in Close.
        /// </summary>
        private readonly XFrameListBox _filterList;
        /// <summary>
        /// Frame-rate readout, rewritten on every Update.
        /// </summary>
        private readonly XFrameText _fpsText;
        /// <summary>
        /// Holds every option row. Its direct children are the controls that
        /// VideoSettingsScreen_OnSceneInitialized snapshots.
        /// </summary>
        private readonly XFrameScrollPanel _scrollPanel;
        private readonly XFrameListBox _textureList;
        private readonly XFrameListBox _waterList;
        private readonly XFrameListBox _particleList;
        /// <summary>
        /// Filled once per control when the scene initializes, then replayed onto each control
        /// every time the screen starts enabling.
        /// </summary>
        private readonly Dictionary<IXFrameControl, XFrameInitialProperties> _initialProperties = new Dictionary<IXFrameControl, XFrameInitialProperties>();

        public VideoSettingsScreen() : base(Strings.VIDEO + " " + Strings.SETTINGS, false)
        {
            // Only the switches take their starting state from this object. The lists are set
            // later, in the enabling handler.
            var settings = Settings.GetSettings();

            // The scrollbar uses the theme foreground colour at 65 percent.
            _scrollPanel = new XFrameScrollPanel {ScrollbarColor = Game.Theme.FordergroundColor*0.65F};



            // yValue and xValue are fractions along the segment from Game.P1 to Game.P2, used as
            // the label and switch anchors. count is the vertical offset added to both.
            float yValue = 0.75F;
            float xValue = 0.85F;
            // count grows by 64 per switch row. Traced, the rows land at 153, 217, 281, 345, 409,
            // 473 and 537.
            float count = 153;

            // The label is right aligned at the 0.75 point, so its text ends before the switch
            // placed at the 0.85 point on the same row offset.
            var antialiasing_text = new XFrameText(Strings.ANTIALIASING, Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) {Rotation = Rotation, Alignment = XFrameAlignment.Right};

            // The switch starts in the stored state, and its fill uses the highlight colour at
            // half strength.
            var antialiasingSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count),settings.VideoSettings.Antialiasing) {Rotation = Rotation, FillColor = Game.Theme.HighlightColor*0.5F, FillHeight = 50};
            // The handler updates the setting and multisampling preference and applies it to the
            // device immediately.
            antialiasingSwitch.OnSwitchTriggered += antialiasingSwitch_OnSwitchTriggered;            
            _scrollPanel.Add(antialiasing_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            // Switches load three textures each. Labels load only the small font.
            _scrollPanel.Add(antialiasingSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));
            count += 64; 


            var trueColor_text = new XFrameText(Strings.TRUE_COLOR, Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) { Rotation = Rotation, Alignment = XFrameAlignment.Right };

            var trueColorSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count), settings.VideoSettings.TrueColor) { Rotation = Rotation, FillColor = Game.Theme.HighlightColor * 0.5F, FillHeight = 50 };
            trueColorSwitch.OnSwitchTriggered += trueColorSwitch_OnSwitchTriggered;
            _scrollPanel.Add(trueColor_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(trueColorSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));
            count += 64;

            var vsync_text = new XFrameText(Strings.VSYNC, Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) { Rotation = Rotation, Alignment = XFrameAlignment.Right };

            var vsyncSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count), settings.VideoSettings.VerticalSync) { Rotation = Rotation, FillColor = Game.Theme.HighlightColor * 0.5F, FillHeight = 50 };
            // Toggling vertical sync changes the device's retrace synchronization at once, in
            // addition to the stored setting.
            vsyncSwitch.OnSwitchTriggered += verticalSyncSwitch_OnSwitchTriggered;
            _scrollPanel.Add(vsync_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(vsyncSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));
            count += 64;

            var reflections_text = new XFrameText(Strings.REFLECTIONS, Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) {Rotation = Rotation, Alignment = XFrameAlignment.Right};

            var reflectioninteractiveSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count), settings.VideoSettings.Reflections) {Rotation = Rotation, FillColor = Game.Theme.HighlightColor*0.5F, FillHeight = 50};
            // This handler can also show a warning box when reflections are switched on, depending
            // on the OS version.
            reflectioninteractiveSwitch.OnSwitchTriggered += reflectionInteractiveSwitch_OnSwitchTriggered;
            _scrollPanel.Add(reflections_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(reflectioninteractiveSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));
            count += 64;


            var flares_text = new XFrameText(Strings.FLARES, Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) { Rotation = Rotation, Alignment = XFrameAlignment.Right };

            var flareinteractiveSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count), settings.VideoSettings.LensFlares) { Rotation = Rotation, FillColor = Game.Theme.HighlightColor * 0.5F, FillHeight = 50 };
            flareinteractiveSwitch.OnSwitchTriggered += flareInteractiveSwitch_OnSwitchTriggered;
            _scrollPanel.Add(flares_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(flareinteractiveSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle","UI//ListITem"));
            count += 64;


            var postprocessing_text = new XFrameText(Strings.POSTPROCESSING, Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) { Rotation = Rotation, Alignment = XFrameAlignment.Right };

            var postprocessinginteractiveSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count), settings.VideoSettings.PostProcessing) { Rotation = Rotation, FillColor = Game.Theme.HighlightColor * 0.5F, FillHeight = 50 };
            postprocessinginteractiveSwitch.OnSwitchTriggered += postProcessingInteractiveSwitch_OnSwitchTriggered;
            _scrollPanel.Add(postprocessing_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(postprocessinginteractiveSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle","UI//ListItem"));
            count += 64;

            // This label uses a literal string instead of a Strings entry.
            var ppl_text = new XFrameText("PPL", Vector2.Lerp(Game.P1, Game.P2, yValue) + new Vector2(0, count)) { Rotation = Rotation, Alignment = XFrameAlignment.Right };

            // Per-pixel lighting starts from the stored PerPixelLighting value.
            var pplinteractiveSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(Game.P1, Game.P2, xValue) + new Vector2(0, count), settings.VideoSettings.PerPixelLighting) { Rotation = Rotation, FillColor = Game.Theme.HighlightColor * 0.5F, FillHeight = 50 };
            pplinteractiveSwitch.OnSwitchTriggered += pplInteractiveSwitch_OnSwitchTriggered;
            _scrollPanel.Add(ppl_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(pplinteractiveSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListITem"));
            // A larger 100 gap follows the last switch, so the textures heading sits at 637.
            count += 100;


            // Section headings are centred at the midpoint between P1 and P2, with no alignment
            // set.
            var texturequality_text = new XFrameText(Strings.TEXTURES, Vector2.Lerp(Game.P1, Game.P2, 0.5F) + new Vector2(0, count)) {Rotation = Rotation};
            _scrollPanel.Add(texturequality_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            count += 64;
            // The list sits at x 400 with count 701. Each list follows its heading by 64, and the
            // next heading follows the list by 75.
            _textureList = new XFrameListBox(new Vector2(400, count)) {Rotation = Rotation};
            // Both arrow selection animators fade from the highlight colour to white.
            _textureList.LeftToogleSelectionAnimator.AnimateColor = true;
            _textureList.LeftToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _textureList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _textureList.RightToogleSelectionAnimator.AnimateColor = true;
            _textureList.RightToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _textureList.RightToogleSelectionAnimator.EndColor = Color.White;
            // Insertion order defines the index: Low 0, Medium 1, High 2.
            _textureList.Add(TextureQuality.Low);
            _textureList.Add(TextureQuality.Medium);
            _textureList.Add(TextureQuality.High);
            _textureList.OnNextButtonTapped += _textureList_OnNextButtonTapped;
            _textureList.OnPreviousButtonTapped += _textureList_OnPreviousButtonTapped;
            _scrollPanel.Add(_textureList, new XFrameSpriteBatchListBoxLoadingParameters("UI//Textbox", "UI//slideTextBoxButton", "UI//smallfont"));

            count += 75;
            var texturefilter_text = new XFrameText(Strings.FILTERS, Vector2.Lerp(Game.P1, Game.P2, 0.5F) + new Vector2(0, count)) { Rotation = Rotation };
            _scrollPanel.Add(texturefilter_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            count += 64;
            _filterList = new XFrameListBox(new Vector2(400, count)) { Rotation = Rotation };
            _filterList.LeftToogleSelectionAnimator.AnimateColor = true;
            _filterList.LeftToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _filterList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _filterList.RightToogleSelectionAnimator.AnimateColor = true;
            _filterList.RightToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _filterList.RightToogleSelectionAnimator.EndColor = Color.White;
            // Indices: Point 0, Linear 1, Anisotroph 2.
            _filterList.Add(TextureFilter.Point);
            _filterList.Add(TextureFilter.Linear);
            _filterList.Add(TextureFilter.Anisotroph);
            // The filter, particle and water lists reuse the texture list's arrow handlers, which
            // only play the menu sound.
            _filterList.OnNextButtonTapped += _textureList_OnNextButtonTapped;
            _filterList.OnPreviousButtonTapped += _textureList_OnPreviousButtonTapped;
            _scrollPanel.Add(_filterList, new XFrameSpriteBatchListBoxLoadingParameters("UI//Textbox", "UI//slideTextBoxButton", "UI//smallfont"));

            count += 75;
            var particles_text = new XFrameText(Strings.PARTICLES, Vector2.Lerp(Game.P1, Game.P2, 0.5F) + new Vector2(0, count)) {Rotation = Rotation};
            _scrollPanel.Add(particles_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            count += 64;
            _particleList = new XFrameListBox(new Vector2(400, count)) { Rotation = Rotation };
            _particleList.LeftToogleSelectionAnimator.AnimateColor = true;
            _particleList.LeftToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _particleList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _particleList.RightToogleSelectionAnimator.AnimateColor = true;
            _particleList.RightToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _particleList.RightToogleSelectionAnimator.EndColor = Color.White;
            // Indices: Off 0, Low 1, High 2.
            _particleList.Add(ParticleSettings.Off);
            _particleList.Add(ParticleSettings.Low);
            _particleList.Add(ParticleSettings.High);
            _particleList.OnNextButtonTapped += _textureList_OnNextButtonTapped;
            _particleList.OnPreviousButtonTapped += _textureList_OnPreviousButtonTapped;
            _scrollPanel.Add(_particleList, new XFrameSpriteBatchListBoxLoadingParameters("UI//Textbox", "UI//slideTextBoxButton", "UI//smallfont"));

            count += 75;
            var waterdetails_text = new XFrameText(Strings.WATER_DETAILS, Vector2.Lerp(Game.P1, Game.P2, 0.5F) + new Vector2(0, count)) {Rotation = Rotation};
            _scrollPanel.Add(waterdetails_text, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            count += 64;
            _waterList = new XFrameListBox(new Vector2(400, count)) { Rotation = Rotation };
            _waterList.LeftToogleSelectionAnimator.AnimateColor = true;
            _waterList.LeftToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _waterList.LeftToogleSelectionAnimator.EndColor = Color.White;
            _waterList.RightToogleSelectionAnimator.AnimateColor = true;
            _waterList.RightToogleSelectionAnimator.StartColor = Game.Theme.HighlightColor;
            _waterList.RightToogleSelectionAnimator.EndColor = Color.White;
            // This list has four entries, indices 0 to 3, unlike the three-entry lists.
            _waterList.Add(WaterDetail.VeryLow);
            _waterList.Add(WaterDetail.Low);
            _waterList.Add(WaterDetail.Medium);
            _waterList.Add(WaterDetail.High);
            _waterList.OnNextButtonTapped += _textureList_OnNextButtonTapped;
            _waterList.OnPreviousButtonTapped += _textureList_OnPreviousButtonTapped;
            _scrollPanel.Add(_waterList, new XFrameSpriteBatchListBoxLoadingParameters("UI//Textbox", "UI//slideTextBoxButton", "UI//smallfont"));

            // After the water list at 1118, count becomes 1193 and then 1213.
            count += 75;
            count += 20;    
            // This placeholder gets height 1213 + 63 = 1276, so the scroll area extends past the
            // last list and it can be scrolled into view.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)count+63)));
            // The help entry is added to the screen itself, not to the panel, so it does not
            // scroll with the options.
            var back = new MenuLineItem(Strings.HELP, 2) { Rotation = Rotation };
            back.OnSelected += help_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            // Both entries are also registered as menu line items.
            AddMenuLineItem(back);

            var backItem = new MenuLineItem(Strings.BACK, -1) { Rotation = Rotation };
            backItem.OnSelected += back_OnSelected;
            Add(backItem, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(backItem);

            // A second placeholder is added to the panel after the menu entries, with a fixed
            // height of 773.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, 773)));

            // The panel is added to the screen only after all its children are in place.
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar","ui//scrollbarcorner"));

            // Shows "FPS: 0" until the first Update replaces it.
            _fpsText = new XFrameText("FPS: 0", new Vector2(30, 160)) { Rotation = Rotation, Alignment = XFrameAlignment.Center };
            Add(_fpsText, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));

            // Snapshot on scene init, restore plus list sync on enabling, and another serialize
            // once closing has finished.
            OnSceneInitialized += VideoSettingsScreen_OnSceneInitialized;
            OnScreenStartedEnabling += VideoSettingsScreen_OnScreenStartedEnabling;
            OnScreenFinishedClosing += VideoSettingsScreen_OnScreenFinishedClosing;

            // On low-memory devices, the antialiasing, true colour and reflection switches and the
            // particle list lose input and are drawn at half colour. Vertical sync, flares,
            // post-processing and PPL stay active.
            if (Tools.IsLowMemoryDevice())
            {
                // Stored values are not changed here. A disabled switch still shows whatever was
                // saved.
                antialiasingSwitch.InputActive = false;
                antialiasingSwitch.Color *= 0.5F;
                antialiasingSwitch.FillColor *= 0.5F;
                antialiasing_text.Color *= 0.5F;

                trueColorSwitch.InputActive = false;
                trueColorSwitch.Color *= 0.5F;
                trueColorSwitch.FillColor *= 0.5F;
                trueColor_text.Color *= 0.5F;

                reflectioninteractiveSwitch.InputActive = false;
                reflectioninteractiveSwitch.Color *= 0.5F;
                reflectioninteractiveSwitch.FillColor *= 0.5F;
                reflections_text.Color *= 0.5F;
                particles_text.Color *= 0.5F;

                _particleList.InputActive = false;
                _particleList.Color *= 0.5F;
                _particleList.FontColor *= 0.5F;
            }
        }

        private void postProcessingInteractiveSwitch_OnSwitchTriggered(Dalderel.XFrame.Controls.Interactive.XFrameSwitch sender)
        {
            // Only the stored flag changes. No device call is made, unlike the antialiasing, true
            // colour and vsync handlers.
            Settings.GetSettings().VideoSettings.PostProcessing = sender.State;
        }

        private void benchmark_OnSelected(AnimatedTextButton button)
        {
           
            // Builds a one-lap benchmark on the first track with the boat at index 1, skin 0 and
            // no upgrades. Indexing throws if the track list is empty.
            var track = Constants.GetAllTracks()[0];
            track.GameMode = GameMode.BENCHMARK;
            track.LapCount = 1;
            var boat = Constants.GetAllBoats()[1];
            boat.SkinIndex = 0;
            boat.DeactivateAllUpgrades();
            // The loading screen receives a GameScene type and the track and boat as constructor
            // parameters.
            LoadingScreen.Load(Game, true, new InstanceParameters
                {
                    Type = typeof(GameScene),
                    Parameters = new object[]{track,boat}
                });
        }

        private void _textureList_OnPreviousButtonTapped(IXFrameInteractiveControl sender)
        {
            // The sound plays only when it has been loaded. Otherwise the tap is silent.
            if(MenuSound01!=null)
                MenuSound01.Play();
        }

        private void _textureList_OnNextButtonTapped(IXFrameInteractiveControl sender)
        {
            if (MenuSound01 != null)
                MenuSound01.Play();
        }

        private void help_OnSelected(AnimatedTextButton button)
        {
            // Opens the help screen through the loading screen, passing an empty parameter array.
            XLoadingScreen.Load(Game, false, new InstanceParameters {Type = typeof (VideoSettingsHelpScreen), Parameters = new object[0]});
        }
        private void back_OnSelected(AnimatedTextButton button)
        {
            // Routes through the overridden Close, so the list choices are stored before the
            // screen closes.
            Close();
        }

        public override void Close()
        {
            // Only the lists are saved here, because every switch already wrote its state when
            // toggled. Each cast assumes the selected item is the enum value added to that list.
            Settings.GetSettings().VideoSettings.TextureQuality = (TextureQuality)_textureList.SelectedItem;
            Settings.GetSettings().VideoSettings.TextureFilter = (TextureFilter)_filterList.SelectedItem;
            Settings.GetSettings().VideoSettings.Particles = (ParticleSettings)_particleList.SelectedItem;
            Settings.GetSettings().VideoSettings.WaterDetails = (WaterDetail)_waterList.SelectedItem;
            // Serializing before base.Close writes the list choices as the screen begins closing.
            Settings.GetSettings().Serialize();
            base.Close();
        }

        private void VideoSettingsScreen_OnScreenFinishedClosing(XGameScreen screen)
        {
            // Serializes again after closing has fully finished. This covers everything written
            // through Close and the switch handlers.
            Settings.GetSettings().Serialize();
        }
        private void flareInteractiveSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().VideoSettings.LensFlares = sender.State;
        }

        private void pplInteractiveSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().VideoSettings.PerPixelLighting = sender.State;
        }

        private void reflectionInteractiveSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            // The setting is stored whatever the OS version. The check below only decides whether
            // a message box appears.
            Settings.GetSettings().VideoSettings.Reflections = sender.State;
            // The warning appears only when reflections are being switched on and the OS major
            // version is 8 or higher.
            if(Environment.OSVersion.Version.Major>=8 && Settings.GetSettings().VideoSettings.Reflections)
            MessageBox.Show(
                    "Windows Phone 8 is affected by a bug in the rendering system that prevents reflections from beeing rendered correctly. Microsoft is aware of that issue and will fix it with the next update. For more details please visit http://tinyurl.com/bdwpnbx",
                    "Warning!", MessageBoxButton.OK);
        }

        private void VideoSettingsScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            var settings = Settings.GetSettings();
            var tq = settings.VideoSettings.TextureQuality;
            // Maps each stored enum to its list index. A value that matches no case leaves
            // ItemIndex unchanged.
            switch (tq)
            {
                case TextureQuality.Low:
                    _textureList.ItemIndex = 0;
                    break;
                case TextureQuality.Medium:
                    _textureList.ItemIndex = 1;
                    break;
                case TextureQuality.High:
                    _textureList.ItemIndex = 2;
                    break;
            }

            var tf = settings.VideoSettings.TextureFilter;
            switch (tf)
            {
                case TextureFilter.Point:
                    _filterList.ItemIndex = 0;
                    break;
                case TextureFilter.Linear:
                    _filterList.ItemIndex = 1;
                    break;
                case TextureFilter.Anisotroph:
                    _filterList.ItemIndex = 2;
                    break;
            }

            var p = settings.VideoSettings.Particles;
            switch (p)
            {
                case ParticleSettings.Off:
                    _particleList.ItemIndex = 0;
                    break;
                case ParticleSettings.Low:
                    _particleList.ItemIndex = 1;
                    break;
                case ParticleSettings.High:
                    _particleList.ItemIndex = 2;
                    break;
            }



            // Water has four cases, mapping to indices 0 to 3 in insertion order.
            var w = settings.VideoSettings.WaterDetails;
            switch (w)
            {
                case WaterDetail.VeryLow:
                    _waterList.ItemIndex = 0;
                    break;
                case WaterDetail.Low:
                    _waterList.ItemIndex = 1;
                    break;
                case WaterDetail.Medium:
                    _waterList.ItemIndex = 2;
                    break;
                case WaterDetail.High:
                    _waterList.ItemIndex = 3;
                    break;
            }

            // Replays each control's snapshot from scene init, so the panel children return to
            // their captured properties every time the screen is shown.
            foreach (var pair in _initialProperties)
            {
                pair.Value.SetProperties(pair.Key);
            }

        }

        private void VideoSettingsScreen_OnSceneInitialized(XScene scene)
        {
            // Walks the panel's children once. Dictionary.Add throws for a control already
            // present, so a second pass over the same controls would throw.
            IEnumerator<IXFrameControl> controls = _scrollPanel.Controls;
            while (controls.MoveNext())
            {
                _initialProperties.Add(controls.Current, XFrameInitialProperties.CreateFromInstance(controls.Current));
            }
        }

        private void verticalSyncSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().VideoSettings.VerticalSync = sender.State;
            // ApplyChanges resets the device so the new retrace setting takes effect without a
            // restart.
            Game.Graphics.SynchronizeWithVerticalRetrace = sender.State;
            Game.Graphics.ApplyChanges();

        }

        private void trueColorSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().VideoSettings.TrueColor = sender.State;
            // On selects the 32-bit Color back buffer, and off selects the 16-bit Bgr565 format.
            Game.Graphics.PreferredBackBufferFormat = sender.State ? SurfaceFormat.Color : SurfaceFormat.Bgr565;
            Game.Graphics.ApplyChanges();

        }

        private void antialiasingSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().VideoSettings.Antialiasing = sender.State;
            // Multisampling is applied at once, but on low-memory devices this switch cannot be
            // toggled.
            Game.Graphics.PreferMultiSampling = sender.State;
            Game.Graphics.ApplyChanges();
        }

        public override void Update(GameTime gameTime)
        {
            // The base update runs first. The readout is then overwritten with the rate from the
            // last frame's duration.
            base.Update(gameTime);
            // FPS is 1000 divided by the elapsed milliseconds, truncated; for example, 40 ms gives
            // 25. A zero elapsed time shows 0 instead of dividing by zero.
            _fpsText.Text = "FPS: " + (gameTime.ElapsedGameTime.TotalMilliseconds > 0 ? (int)(1000 / gameTime.ElapsedGameTime.TotalMilliseconds) : 0);
        }
    }
}
