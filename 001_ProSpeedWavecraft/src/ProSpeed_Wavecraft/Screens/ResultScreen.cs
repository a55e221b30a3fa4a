/*
 * Pops up with the result of a race and shows either the run's time or a standings list, depending
 * on the track's game mode, plus a blinking prompt to continue. In CLASSIC mode a time label is
 * built with a blink animator for its entrance and a TimeAnimator that counts the label up from
 * zero to the final time. The start and end events of that count switch a second blink animator
 * off and on. In RACE mode one row per boat is laid out and the player's place is found. Back or a
 * tap anywhere loads a DetailedResultScreen through LoadingScreen, built from the stored race
 * values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.UI;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;

namespace ProSpeed_Wavecraft.Screens
{
    public class ResultScreen : XScene
    {
        /// <summary>
        /// The game this screen belongs to, under its own type.
        /// </summary>
        public new Game Game { get { return (Game)base.Game; } }

        private readonly TimeSpan _airTime;
        private readonly BoatData _boatData;
        private readonly uint _bonusCredits;
        private readonly XFrameText _continueText;
        private readonly BlinkAnimator _continueTextAnimator;
        private readonly List<ListItem> _listItems = new List<ListItem>();
        private readonly bool _perfectRace;
        private readonly TimeSpan _time;
        /// <summary>
        /// The time animators and label are built only in CLASSIC mode and are null otherwise,
        /// which is why the enabling and closing handlers check them.
        /// </summary>
        private readonly TimeAnimator _timeAnimator;
        private readonly BlinkAnimator _timeBlinkAnimator;
        private readonly XFrameText _timeText;
        private readonly BlinkAnimator _timeTextAnimator;
        private readonly TrackData _trackData;
        private readonly uint _xp;
        /// <summary>
        /// Player's 1-based place in the standings; it is set only in RACE mode, so it stays 0 in
        /// CLASSIC and any other mode.
        /// </summary>
        private readonly int _position;

        /// <summary>
        /// The race values are kept only to be forwarded to DetailedResultScreen on input;
        /// gameScene is read only in RACE mode, for its boat list and the player's boat.
        /// </summary>
        public ResultScreen(BoatData boatData, TrackData trackData, TimeSpan time, uint xp, uint bonusCredits, TimeSpan airTime, bool perfectRace, GameScene gameScene) : base(Game.GameContent)
        {
            IsPopup = true;

            _boatData = boatData;
            _trackData = trackData;
            _time = time;
            _xp = xp;
            _bonusCredits = bonusCredits;
            _airTime = airTime;
            _perfectRace = perfectRace;

            if (trackData.GameMode == GameMode.CLASSIC)
            {
                //Time
                _timeText = new XFrameText(time.ToString(Constants.TimeFormatter), new Vector2(400, 240));
                Add(_timeText, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));

                _timeTextAnimator = new BlinkAnimator(_timeText);
                Add(_timeTextAnimator);

                // The entrance swings the time label from 5° to −5°, fades it from transparent to
                // white and grows it from scale 0 to 1, all over the screen's TransitionOnTime.
                _timeTextAnimator.StartRotation = MathHelper.ToRadians(5);
                _timeTextAnimator.EndRotation = MathHelper.ToRadians(-5);
                _timeTextAnimator.AnimateRotation = true;

                _timeTextAnimator.StartColor = Color.Transparent;
                _timeTextAnimator.EndColor = Color.White;
                _timeTextAnimator.AnimateColor = true;

                _timeTextAnimator.StartScale = 0;
                _timeTextAnimator.EndScale = 1;
                _timeTextAnimator.AnimateScale = true;
                _timeTextAnimator.AnimationPositionExponent = 2;

                _timeTextAnimator.AnimationTime = TransitionOnTime;

                // Writes the counted-up time into _timeText, so the label runs from zero to the
                // final time.
                _timeAnimator = new TimeAnimator(TimeSpan.Zero, _time, _timeText);
                _timeAnimator.OnAnimationEnded += _timeAnimator_OnAnimationEnded;
                _timeAnimator.OnAnimationStarted += _timeAnimator_OnAnimationStarted;
                Add(_timeAnimator);

                // Separate from the entrance animator: it is switched off while the count runs and
                // activated once the count ends.
                _timeBlinkAnimator = new BlinkAnimator(_timeText);
                Add(_timeBlinkAnimator);
            }
            else if (trackData.GameMode == GameMode.RACE)
            {
                var listItemPosition = (float) 165;

                // Starts at the boat count, so the player ranks last when their boat is not found
                // in the list; a match below overwrites it with i + 1.
                _position = gameScene._boats.Count;

                for (int i = 0; i < gameScene._boats.Count; i++)
                {
                    var boat = gameScene._boats[i];

                    // Rows start at y 165 and step 50, so the fourth boat (i = 3) sits at 315.
                    // Colors alternate by index, and the player's row takes the highlight color
                    // instead.
                    var listItem = new ListItem(new Vector2(400, listItemPosition), new Vector2(820, 50), 85, 50, 50) 
                        { 
                            Rotation = MathHelper.ToRadians(-5),
                            DefaultColor = (i % 2 == 0) ? Game.Theme.ListItemColor1 : Game.Theme.ListItemColor2
                        };

                    if (boat == gameScene.Boat)
                    {
                        listItem.DefaultColor = Game.Theme.HighlightColor;
                        _position = i + 1;
                    }

                    listItemPosition += 50;

                    // The row label reads "#place   name". The time column shows the run's own
                    // time for the player, a finished driver's time for others, and "-" for anyone
                    // whose race is not over.
                    Add(listItem,
                              new ListItemLoadingParameters("ui//listitem",
                                                               "ui//minifont",
                                                               String.Format("#{0}   {1}", i + 1, boat.Driver.Name),
                                                               boat == gameScene.Boat
                                                                   ? _time.ToString(Constants.TimeFormatter)
                                                                   : boat.Driver.RaceOver ? boat.Driver.Time.ToString(Constants.TimeFormatter) : "-",
                                                               ""));
                }
            }

            //ContinueText
            _continueText = new XFrameText(Strings.TAP_TO_CONTINUE, new Vector2(400, 380));
            Add(_continueText, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));

            _continueTextAnimator = new BlinkAnimator(_continueText);
            Add(_continueTextAnimator);

            _continueTextAnimator.StartColor = Color.Transparent;
            _continueTextAnimator.EndColor = Color.White;
            _continueTextAnimator.AnimateColor = true;

            _continueTextAnimator.StartScale = 0;
            _continueTextAnimator.EndScale = 1;
            _continueTextAnimator.AnimateScale = true;
            _continueTextAnimator.AnimationPositionExponent = 2;

            _continueTextAnimator.AnimationTime = TransitionOnTime;

            // Entrance and exit animations are started from these screen events rather than in the
            // constructor.
            OnScreenStartedEnabling += ResultScreen_OnScreenStartedEnabling;
            OnScreenStartedClosing += ResultScreen_OnScreenStartedClosing;
        }

        private void _timeAnimator_OnAnimationStarted(IXAnimator animator)
        {
            _timeBlinkAnimator.Active = false;
        }

        private void _timeAnimator_OnAnimationEnded(IXAnimator animator)
        {
            _timeBlinkAnimator.Activate();
        }

        private void ResultScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            // Skips the time animators in RACE and other modes, where they were never created.
            if (_timeTextAnimator != null && _timeAnimator != null)
            {
                // Closing calls Activate(true) on the same animators that enabling starts with
                // Activate().
                _timeTextAnimator.Activate(true);
                _timeAnimator.Activate(true);
            }

            _continueTextAnimator.Activate(true);
        }

        private void ResultScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            if (_timeTextAnimator != null && _timeAnimator != null)
            {
                _timeTextAnimator.Activate();
                _timeAnimator.Activate();
            }
            _continueTextAnimator.Activate();
        }

        public override void HandleInput(XInputState input)
        {
            // Either the Back button or a tap anywhere in the viewport moves on.
            if (input.IsNewButtonPress(Buttons.Back) || input.IsAreaTapped(Game.GraphicsDevice.Viewport.Bounds))
            {
                // The values are passed positionally in this order; _position is 0 unless the mode
                // was RACE.
                LoadingScreen.Load(Game, true,
                                    new InstanceParameters
                                    {
                                        Type = typeof (DetailedResultScreen),
                                        Parameters = new object[]
                                                        {
                                                            _boatData,
                                                            _trackData,
                                                            _time,
                                                            _xp,
                                                            _bonusCredits,
                                                            _airTime,
                                                            _perfectRace,
                                                            _position
                                                        }
                                    });
            }
        }
    }

    /// <summary>
    /// Groups a shape, a text, a glow button and an int result as one value.
    /// </summary>
    public struct SimpleMessageButton
    {
        public Dalderel.Entities.ScreenSpace.XPrimitive2D Shape { get; set; }

        public XFrameText Text { get; set; }

        public AnimatedTextureButton Glow { get; set; }

        public int Result { get; set; }
    }
}
