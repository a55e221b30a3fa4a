/*
 * Builds a general settings screen with four on/off switches (gyroscope, vibration, live tile,
 * opponent labels) and a language list box, all inside a scroll panel, plus a Back item. Each
 * switch starts from the shared Settings object and writes its new state back as soon as it is
 * toggled. The language choice is only stored when the screen closes, and a restart message
 * appears if it differs from the stored culture. The list's selected index is set from the stored
 * culture each time the screen starts enabling.
 */
using System.Windows;
using Microsoft.Devices;
using Microsoft.Xna.Framework;
using TallaNia.UI.Controls;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace TallaNia.Screens
{
    public class CommonScreen : MenuBaseScreen
    {
        private readonly XFrameScrollPanel _scrollPanel;
        private readonly XFrameListBox _languageList;

        public CommonScreen()
            : base(Strings.COMMON + " " + Strings.SETTINGS, true)
        {
            Settings settings = Settings.GetSettings();

            _scrollPanel = new XFrameScrollPanel {ScrollbarColor = ProSpeed_Wavecraft.Game.Theme.FordergroundColor * 0.65f};

            // Switch rows are placed by interpolating between the game's P1 and P2 points. The
            // label is right-aligned at 75% of that span and the switch sits at 85%, so the text
            // ends just before its switch.
            float leftAlign = 0.75f;
            float rightAlign = 0.85f;
            // y starts at 153 and each switch row adds 62, giving rows at 153, 215, 277 and 339.
            float y = 153;

            #region GSensor

            var gsensorSwitchText = new XFrameText(Strings.USE_GYROSCOPE,
                                                   Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, leftAlign) + new Vector2(0, y))
                                        {
                                            Rotation = Rotation,
                                            Alignment = XFrameAlignment.Right
                                        };

            var gsensorSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, rightAlign) + new Vector2(0, y),
                                                         settings.ControlSettings.UseAccelerometer)
                                    {Rotation = Rotation, FillColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor*0.5f, FillHeight = 50};
            gsensorSwitch.OnSwitchTriggered += gsensorSwitch_OnSwitchTriggered;
            _scrollPanel.Add(gsensorSwitchText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(gsensorSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));

            #endregion

            y += 62;

            #region vibrate

            var vibrateSwitchText = new XFrameText(Strings.VIBRATE,
                                                   Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, leftAlign) + new Vector2(0, y))
            {
                Rotation = Rotation,
                Alignment = XFrameAlignment.Right
            };

            var vibrateSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, rightAlign) + new Vector2(0, y),
                                                         settings.ControlSettings.Vibrate)
            { Rotation = Rotation, FillColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor * 0.5f, FillHeight = 50 };
            vibrateSwitch.OnSwitchTriggered += vibrateSwitch_OnSwitchTriggered;
            _scrollPanel.Add(vibrateSwitchText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(vibrateSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));

            #endregion

            y += 62;

            #region liveTile

            var liveTileSwitchText = new XFrameText(Strings.ENABLE_LIVE_TILE,
                                                    Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, leftAlign) + new Vector2(0, y))
                                         {
                                             Rotation = Rotation,
                                             Alignment = XFrameAlignment.Right
                                         };

            var liveTileSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, rightAlign) + new Vector2(0, y),
                                                         settings.LiveTile)
                                     {
                                         Rotation = Rotation,
                                         FillColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor * 0.5f,
                                         FillHeight = 50
                                     };
            liveTileSwitch.OnSwitchTriggered += liveTileSwitch_OnSwitchTriggered;
            _scrollPanel.Add(liveTileSwitchText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(liveTileSwitch, new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));

            #endregion

            y += 62;

            #region labelOpponents

            var labelOpponentsSwitchText = new XFrameText(Strings.LABEL_OPPONENTS,
                                                          Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, leftAlign) + new Vector2(0, y))
            {
                Rotation = Rotation,
                Alignment = XFrameAlignment.Right
            };

            var labelOpponentsSwitch = new XFrameAnimatedSwitch(Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, rightAlign) + new Vector2(0, y),
                                                                settings.UISettings.LabelOpponents)
            {
                Rotation = Rotation,
                FillColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor * 0.5f,
                FillHeight = 50
            };
            labelOpponentsSwitch.OnSwitchTriggered += labelOpponentsSwitch_OnSwitchTriggered;
            _scrollPanel.Add(labelOpponentsSwitchText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            _scrollPanel.Add(labelOpponentsSwitch,
                             new XTextureLoadingParameters("UI//switch", "UI//toggle", "UI//ListItem"));
            #endregion

            // The language heading sits at 339 + 75 = 414 and is centred at the midpoint of P1 and
            // P2; the list below it is at 414 + 64 = 478.
            y += 75;

            var languageText = new XFrameText(Strings.LANGUAGE,
                                              Vector2.Lerp(ProSpeed_Wavecraft.Game.P1, ProSpeed_Wavecraft.Game.P2, 0.5f) + new Vector2(0, y))
            {
                Rotation = Rotation,
            };

            _scrollPanel.Add(languageText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            y += 64;

            _languageList = new XFrameListBox(new Vector2(400, y))
            {
                Rotation = Rotation,
            };
            _languageList.LeftToogleSelectionAnimator.AnimateColor = true;
            _languageList.LeftToogleSelectionAnimator.StartColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor;
            _languageList.LeftToogleSelectionAnimator.EndColor = Color.White;

            _languageList.RightToogleSelectionAnimator.AnimateColor = true;
            _languageList.RightToogleSelectionAnimator.StartColor = ProSpeed_Wavecraft.Game.Theme.HighlightColor;
            _languageList.RightToogleSelectionAnimator.EndColor = Color.White;

            // The order of these three Add calls fixes the indices 0, 1 and 2 that the enabling
            // handler maps cultures to; reordering them requires changing that switch as well.
            _languageList.Add(Culture.DEFAULT);
            _languageList.Add(Culture.ENGLISH);
            _languageList.Add(Culture.DEUTSCH);

            // Both arrow taps only play a click; the selected culture is read in Close rather than
            // in these handlers.
            _languageList.OnNextButtonTapped += _languageList_OnNextButtonTapped;
            _languageList.OnPreviousButtonTapped += _languageList_OnPreviousButtonTapped;

            _scrollPanel.Add(_languageList, new XFrameSpriteBatchListBoxLoadingParameters("UI//Textbox", "UI//slideTextBoxButton", "UI//smallfont"));

            // After the list, y becomes 478 + 75 + 20 = 573, so the first placeholder below is 636
            // pixels tall and the second has a fixed height of 584.
            y += 75;
            y += 20;

            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)y + 63)));
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, 584)));

            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            var back = new MenuLineItem(Strings.BACK, 1f) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;

            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            AddMenuLineItem(back);

            OnScreenStartedEnabling += CommonScreen_OnScreenStartedEnabling;
        }

        /// <summary>
        /// Maps the stored culture to its list index: DEFAULT is 0, ENGLISH is 1 and DEUTSCH is 2.
        /// Any other value falls back to index 0, the same as DEFAULT.
        /// </summary>
        private void CommonScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            switch (Settings.GetSettings().UISettings.Culture)
            {
                case Culture.DEFAULT:
                    _languageList.ItemIndex = 0; break;
                case Culture.DEUTSCH:
                    _languageList.ItemIndex = 2; break;
                case Culture.ENGLISH:
                    _languageList.ItemIndex = 1; break;
                default:
                    _languageList.ItemIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Plays MenuSound01 as click feedback when it is loaded.
        /// </summary>
        void _languageList_OnPreviousButtonTapped(IXFrameInteractiveControl sender)
        {
            if (MenuSound01 != null)
                MenuSound01.Play();
        }

        void _languageList_OnNextButtonTapped(IXFrameInteractiveControl sender)
        {
            if (MenuSound01 != null)
                MenuSound01.Play();
        }

        /// <summary>
        /// The new state is stored in the shared settings at once; it is written to storage only
        /// when Close serializes.
        /// </summary>
        private void labelOpponentsSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().UISettings.LabelOpponents = sender.State;
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// The setting is stored before UpdateAgent is called, so the update runs with the new
        /// live-tile state.
        /// </summary>
        private void liveTileSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().LiveTile = sender.State;
            LiveTileDataSet.UpdateAgent();
        }

        /// <summary>
        /// Turning vibration on gives one vibration of Constants.VIBRATE_TIME as feedback; turning
        /// it off does not vibrate. The state is stored afterwards either way.
        /// </summary>
        private void vibrateSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            if (sender.State)
            {
                VibrateController.Default.Start(Constants.VIBRATE_TIME);
            }

            Settings.GetSettings().ControlSettings.Vibrate = sender.State;
        }

        /// <summary>
        /// Stores whether the accelerometer is used for control.
        /// </summary>
        private void gsensorSwitch_OnSwitchTriggered(XFrameSwitch sender)
        {
            Settings.GetSettings().ControlSettings.UseAccelerometer = sender.State;
        }

        /// <summary>
        /// The list items are Culture values, so SelectedItem is cast back to Culture. The restart
        /// message only appears when the choice differs from the stored one, and MessageBox.Show
        /// returns before the new culture is saved and serialized.
        /// </summary>
        public override void Close()
        {
            if (Settings.GetSettings().UISettings.Culture != (Culture)_languageList.SelectedItem)
            {
                MessageBox.Show(Strings.Please_restart_the_game);
            }

            Settings.GetSettings().UISettings.Culture = (Culture)_languageList.SelectedItem;
            Settings.GetSettings().Serialize();
            base.Close();
        }

        /// <summary>
        /// Maps the slider range 0 to 1 onto transparency 0.1 to 1.0, then converts that to alpha.
        /// For example, position 0.5 gives 0.5 × 0.9 + 0.1 = 0.55 and alpha (int)(0.55 × 255) =
        /// 140, and position 0 still keeps alpha 25.
        /// </summary>
        private void transparencySlider_OnXFrameSpriteBatchSliderDraggingFinished(XFrameProgressIndicator sender)
        {
            Settings.GetSettings().UISettings.Transparency = sender.SliderPosition * 0.9f + 0.1f;
            sender.Color = Color.FromNonPremultiplied(255, 255, 255,
                 (int)(Settings.GetSettings().UISettings.Transparency * 255));
        }

        /// <summary>
        /// Stores the slider position directly as the control sensitivity, without rescaling.
        /// </summary>
        private void steerSensitivitySlider_OnXFrameSpriteBatchSliderDraggingFinished(XFrameProgressIndicator sender)
        {
            Settings.GetSettings().ControlSettings.Sensitivity = sender.SliderPosition;
        }

        private void rotateSensitivitySlider_OnXFrameSpriteBatchSliderDraggingFinished(XFrameProgressIndicator sender)
        {
        }
    }
}
