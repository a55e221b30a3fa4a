/*
 * Builds a settings screen with one slider for music volume and one for sound-effect volume inside
 * a scroll panel, plus Help and Back menu items. Each slider starts at the value held in the
 * shared Settings object. Each change is written straight back to that object and applied to
 * MediaPlayer or SoundEffect.MasterVolume, so the level is heard while dragging. Close copies the
 * final slider positions into the settings and serializes them, and the closing-finished handler
 * serializes once more.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using TallaNia.UI.Controls;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;

namespace TallaNia.Screens
{
    public class AudioSettingsScreen : MenuBaseScreen
    {
        private readonly XFrameListBox _audioList;

        private readonly XFrameListBox _musicList;
        private readonly XFrameSlider _musicVolumeSlider;
        private readonly XFrameScrollPanel _scrollPanel;
        private readonly XFrameListBox _sfxList;
        private readonly XFrameSlider _sfxVolumeSlider;

        public AudioSettingsScreen() : base(Strings.AUDIO + " " + Strings.SETTINGS, true)
        {
            Settings settings = Settings.GetSettings();

            _scrollPanel = new XFrameScrollPanel {ScrollbarColor = ProSpeed_Wavecraft.Game.Theme.FordergroundColor * 0.65f};

            // y is the running vertical position of the rows: each title adds 64 to reach its
            // slider and each slider adds 75 before the next row, giving rows at 153, 217, 292 and
            // 356.
            float y = 153f;

            var musicVolumeTitle = new XFrameText(Strings.MUSIC_VOLUME, new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(musicVolumeTitle, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            y += 64;

            _musicVolumeSlider = new XFrameSlider(new Vector2(400, y))
            {
                Rotation = Rotation,
                SliderPosition = settings.AudioSettings.MusicVolume,
                FillColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor * 0.5f,
                FillHeight = 50
            };
            // The music slider only has a position-changed handler, so the volume follows the
            // thumb while dragging.
            _musicVolumeSlider.OnSliderPositionChanged += musicVolumeSlider_OnSliderPositionChanged;
            _scrollPanel.Add(_musicVolumeSlider,
                new XTextureLoadingParameters("UI//scroller", "UI//toggle", "UI//ListItem"));

            y += 75;

            var sfxVolumeTitle = new XFrameText(Strings.SFX_VOLUME, new Vector2(400, y))
            {
                Rotation = Rotation
            };
            _scrollPanel.Add(sfxVolumeTitle, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            y += 64;

            _sfxVolumeSlider = new XFrameSlider(new Vector2(400, y))
            {
                Rotation = Rotation,
                SliderPosition = settings.AudioSettings.SFXVolume,
                FillColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor * 0.5f,
                FillHeight = 50
            };
            _sfxVolumeSlider.OnSliderPositionChanged += sfxVolumeSlider_OnSliderPositionChanged;
            // The sound-effect slider also reacts when dragging ends, so the sample sound plays
            // once at the new level rather than on every step of the drag.
            _sfxVolumeSlider.OnDraggingFinished += _sfxVolumeSlider_OnDraggingFinished;
            _scrollPanel.Add(_sfxVolumeSlider,
                new XTextureLoadingParameters("UI//scroller", "UI//toggle", "UI//ListItem"));

            y += 75;

            // After the last slider y is 431, and adding 20 gives 451, so the placeholder below is
            // a zero-width rectangle 451 + 63 = 514 pixels tall that reaches past the last row.
            y += 20;

            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int) y + 63)));

            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            var help = new MenuLineItem(Strings.HELP, 1f) {Rotation = Rotation};
            help.OnSelected += help_OnSelected;

            Add(help, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            AddMenuLineItem(help);

            var back = new MenuLineItem(Strings.BACK, -2f) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;

            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            AddMenuLineItem(back);

            OnScreenFinishedClosing += AudioSettingsScreen_OnScreenFinishedClosing;
        }

        /// <summary>
        /// Plays MenuSound02 as a preview of the new effect volume, skipped when the sound is null
        /// or already disposed.
        /// </summary>
        private void _sfxVolumeSlider_OnDraggingFinished(XFrameSlider sender)
        {
            if (MenuSound02 != null && !MenuSound02.IsDisposed)
                MenuSound02.Play();
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// Opens the help screen through the loading screen, which builds an
        /// AudioSettingsHelpScreen from its type with an empty argument array.
        /// </summary>
        private void help_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false,
                new[] {new InstanceParameters {Type = typeof (AudioSettingsHelpScreen), Parameters = new object[] {}}});
        }

        /// <summary>
        /// Stores the slider position, then reads it back from the settings to set
        /// SoundEffect.MasterVolume, which scales every sound effect played from then on.
        /// </summary>
        private void sfxVolumeSlider_OnSliderPositionChanged(XFrameProgressIndicator sender)
        {
            Settings.GetSettings().AudioSettings.SFXVolume = sender.SliderPosition;
            SoundEffect.MasterVolume = Settings.GetSettings().AudioSettings.SFXVolume;
        }

        /// <summary>
        /// Stores the music level and applies it to MediaPlayer only while the game has control of
        /// playback, so music started by another app is not changed.
        /// </summary>
        private void musicVolumeSlider_OnSliderPositionChanged(XFrameProgressIndicator sender)
        {
            Settings.GetSettings().AudioSettings.MusicVolume = sender.SliderPosition;

            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Volume = Settings.GetSettings().AudioSettings.MusicVolume;
            }

            ((Game) Game).PlayMusic();

            // PlayMusic runs on every change before this check, so raising the slider from zero
            // goes through PlayMusic again. At zero or below the player is stopped, again only
            // while the game controls it.
            if (Settings.GetSettings().AudioSettings.MusicVolume <= 0.0f && MediaPlayer.GameHasControl)
            {
                MediaPlayer.Stop();
            }
        }

        /// <summary>
        /// Re-applies the stored levels to the players, then copies the slider positions into the
        /// settings and serializes before the base close runs.
        /// </summary>
        public override void Close()
        {
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Volume = Settings.GetSettings().AudioSettings.MusicVolume;
            }

            SoundEffect.MasterVolume = Settings.GetSettings().AudioSettings.SFXVolume;

            Settings.GetSettings().AudioSettings.MusicVolume = _musicVolumeSlider.SliderPosition;
            Settings.GetSettings().AudioSettings.SFXVolume = _sfxVolumeSlider.SliderPosition;
            Settings.GetSettings().Serialize();
            base.Close();
        }


        /// <summary>
        /// Serializes the settings again once the screen has finished closing.
        /// </summary>
        private void AudioSettingsScreen_OnScreenFinishedClosing(XGameScreen screen)
        {
            Settings.GetSettings().Serialize();
        }
    }
}
