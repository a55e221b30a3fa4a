/*
 * Builds one track's page inside a tabbed panel, in one of two layouts chosen once, in the
 * constructor, by the profile's XP. On an unlocked track it shows a preview button that opens the
 * leaderboard. It also shows the track name, lap and mode buttons that open their own screens,
 * three award rows, and your and the global best time, which two score controllers fetch. On a
 * locked track it shows only an XP progress bar and an XP count. Each time the owning screen
 * enables or uncovers, the award texts are rebuilt and both score requests restart. One loading
 * indicator stays up until neither request is still processing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using TallaNia.Screens;
using TallaNia.UI.Theme;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace TallaNia.UI.Controls
{
    /// <summary>
    /// As an entity factory, its Build adds the shared page-flip animator to the scene. The scene's
    /// factory and initialize events then build and tune the child controls.
    /// </summary>
    public class TrackTab : XFrameControlPanel, IXEntityFactory
    {
        public delegate void LapCountChanged(TrackTab tab);

        public delegate void ModeChanged(TrackTab tab);

        /// <summary>
        /// Restarted on every page flip. Set to 0.55 s with position exponent 5. On a locked track
        /// it drives the XP bar's fill animation.
        /// </summary>
        private readonly XMultiAnimator _animator;
        private readonly DoubleText _bronzeAwardLabel;
        /// <summary>
        /// This and the other score and award fields stay null on a locked track. Handlers check
        /// _goldAwardLabel, or the control itself, before using them.
        /// </summary>
        private readonly IScoresController _globalController;
        private readonly XFrameText _globalScoreText;
        private readonly DoubleText _goldAwardLabel;
        private readonly AnimatedTextButton _lapText;
        /// <summary>
        /// Shared by the global and local requests. Each handler shows it only while the other
        /// controller is still processing.
        /// </summary>
        private readonly LoadingIndicator _loadingIndicator;
        private readonly IScoresController _localController;
        private readonly XFrameText _localScoreText;
        private readonly AnimatedTextButton _modeText;
        private readonly AnimatedTextureButton _preview;
        private readonly DoubleText _silverAwardLabel;
        /// <summary>
        /// Read on every uncover to rebuild the award, lap and mode texts. The lap and mode screens
        /// are given this tab.
        /// </summary>
        public TrackData TrackData;

        public TrackTab(int width, int height, float rotation, TrackData trackData, XFrameTabbedPanel owner) : base(width, height)
        {
            TrackData = trackData;
            Owner = owner;
            // Child controls are built once the scene's factories exist. Blink scaling is turned
            // off once the scene is initialized.
            Owner.Scene.OnSceneFactoriesBuilt += Scene_OnSceneFactoriesBuilt;
            Owner.Scene.OnSceneInitialized += Scene_OnSceneInitialized;
            _animator = new XMultiAnimator
                {
                    AnimationPositionExponent = 5.0f,
                    AnimationTime = TimeSpan.FromSeconds(0.55f)
                };
            // Every control sits at a Lerp between these two points. For example, at 0.25 it lands
            // at (200, 257.5).
            Vector2 center = new Vector2(0f, 275f);
            Vector2 widgetCenter = new Vector2(800f, 205f);


            // A track is unlocked when XP >= RequiredXP. Otherwise the else branch builds only the
            // progress view.
            if (Profile.GetProfile().XP >= trackData.RequiredXP)
            {
                _globalController = Game.PridavexClient.CreateScoresController();
                _globalController.RequestFailed += GlobalControllerRequestFailed;
                _globalController.ScoresLoaded += GlobalControllerScoresLoaded;
                _localController = Game.PridavexClient.CreateScoresController();
                _localController.RequestFailed += LocalControllerRequestFailed;
                _localController.ScoresLoaded += LocalControllerScoresLoaded;

                List<TrackData> tracks = Constants.GetAllTracks();
                // The hint shows only when a next track exists (LevelIndex < Count - 1) and is
                // already unlocked by XP, and when it has no play count or a count of 0.
                if (trackData.LevelIndex < tracks.Count - 1 &&
                    tracks[trackData.LevelIndex + 1].RequiredXP <= Profile.GetProfile().XP)
                {
                    if (!Profile.GetProfile().PlayedTracks.ContainsKey(trackData.LevelIndex + 1) ||
                        Profile.GetProfile().PlayedTracks[trackData.LevelIndex + 1] == 0)
                    {
                        // Sits at 98% of the way to widgetCenter. It is turned a quarter turn back
                        // from the tab and gets draw order index -10, the lowest in this tab.
                        XFrameTexture hint = new XFrameTexture(Vector2.Lerp(center, widgetCenter, 0.98f))
                            {
                                Rotation = rotation - MathHelper.PiOver2,
                                DrawOderIndex = -10,
                                Color = Color.Yellow*0.65f
                            };
                        Add(hint, new XTextureLoadingParameters("Environment//Hint"));
                        // Grows from 0.5 to 1 and moves from 35% to 85% of the way, 105 units up.
                        // Over 1.5 s with exponent 1/3 it fades from transparent to half-opaque
                        // black.
                        XFrameControlAnimator hintAnimator = new XFrameControlAnimator(hint);
                        // The end handler reactivates the animator, so the hint loops for as long
                        // as the tab lives.
                        hintAnimator.OnAnimationEnded += hintAnimator_OnAnimationEnded;
                        hintAnimator.StartScale = 0.5f;
                        hintAnimator.EndScale = 1f;

                        hintAnimator.AnimateScale = true;
                        hintAnimator.StartPosition = Vector2.Lerp(center, widgetCenter, 0.35f) +
                                                     new Vector2(0, -105);
                        hintAnimator.EndPosition = Vector2.Lerp(center, widgetCenter, 0.85f) + new Vector2(0, -105);
                        hintAnimator.AnimatePosition = true;
                        hintAnimator.StartColor = Color.Transparent;
                        hintAnimator.EndColor = Color.Black*0.5f;
                        hintAnimator.AnimateColor = true;

                        hintAnimator.AnimationPositionExponent = 1 / 3f;
                        hintAnimator.AnimationTime = TimeSpan.FromSeconds(1.50f);
                        hintAnimator.Activate();
                        // Registered with the panel so the panel advances it each update.
                        AddUpdateable(hintAnimator);
                    }
                }
                // A 340x260 button at (200, 257.5). Selecting it opens the leaderboard for this
                // track's mode.
                _preview = new AnimatedTextureButton(Vector2.Lerp(center, widgetCenter, 0.25f),
                                                     new Vector2(340f, 260f), 0)
                    {
                        Rotation = rotation,
                        DrawOderIndex = -2,
                        SelectionAnimationStyle = AnimationStyle.QuickSelect,
                        AppereanceAnimationStyle = AnimationStyle.SlideIn,
                        DisappereanceAnimationStyle = AnimationStyle.SlideOut,
                        PixelPerfect = true
                    };
                _preview.OnSelected += _preview_OnSelected;
                Add(_preview, new XTextureLoadingParameters(trackData.PreviewTextureName));
                // At 95% plus 100 up, the name lands at (760, 108.5), right-aligned at the bottom.
                XFrameText levelName = new XFrameText(trackData.Name,
                                                      Vector2.Lerp(center, widgetCenter, 0.95f) +
                                                      new Vector2(0, -100))
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.BottomRight
                    };
                Add(levelName, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                // Placed 30 above the 95% point, while the mode button sits 40 below it. Both
                // start empty and get their text from UpdateLapCount and UpdateMode.
                _lapText = new AnimatedTextButton("",
                                                  Vector2.Lerp(center, widgetCenter, 0.95f) +
                                                  new Vector2(0, -30))
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.BottomRight,
                        AppereanceAnimationStyle = AnimationStyle.SlideIn,
                        DisappereanceAnimationStyle = AnimationStyle.SlideOut,
                        SelectionAnimationStyle = AnimationStyle.QuickSelect,
                        PixelPerfect = true,
                        Blink = true
                    };
                _lapText.OnSelected += _lapText_OnSelected;
                Add(_lapText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

                _modeText = new AnimatedTextButton("",
                                                   Vector2.Lerp(center, widgetCenter, 0.95f) +
                                                   new Vector2(0, 40))
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.BottomRight,
                        AppereanceAnimationStyle = AnimationStyle.SlideIn,
                        DisappereanceAnimationStyle = AnimationStyle.SlideOut,
                        SelectionAnimationStyle = AnimationStyle.QuickSelect,
                        PixelPerfect = true,
                        Blink = true
                    };
                _modeText.OnSelected += _modeText_OnSelected;
                Add(_modeText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

                // The icons sit on rows 100, 75 and 50 above center at 8% of the way. The gold
                // icon, for example, lands at (64, 169.4).
                XFrameTexture goldAward = new XFrameTexture(Vector2.Lerp(center + new Vector2(0, -100), widgetCenter + new Vector2(0, -100), 0.08f)) {Rotation = rotation};
                Add(goldAward, new XTextureLoadingParameters("UI//gold_award_mini"));
                XFrameTexture silverAward = new XFrameTexture(Vector2.Lerp(center + new Vector2(0, -75), widgetCenter + new Vector2(0, -75), 0.08f)) {Rotation = rotation};
                Add(silverAward, new XTextureLoadingParameters("UI//silver_award_mini"));
                XFrameTexture bronzeAward = new XFrameTexture(Vector2.Lerp(center + new Vector2(0, -50), widgetCenter + new Vector2(0, -50), 0.08f)) {Rotation = rotation};
                Add(bronzeAward, new XTextureLoadingParameters("UI//bronze_award_mini"));

                // At 10% the gold label sits at (80, 168), just right of its icon. Text1 (reward)
                // and Text2 (time or place) are filled in on uncover.
                _goldAwardLabel = new DoubleText("", "",
                                                 Vector2.Lerp(center + new Vector2(0, -100),
                                                              widgetCenter + new Vector2(0, -100), 0.1f), 0f)
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.Bottom,
                        DefaultColor = Color.Black
                    };
                Add(_goldAwardLabel);

                _silverAwardLabel = new DoubleText("", "",
                                                 Vector2.Lerp(center + new Vector2(0, -75),
                                                              widgetCenter + new Vector2(0, -75), 0.1f), 0f)
                {
                    Rotation = rotation,
                    Alignment = XFrameAlignment.Bottom,
                    DefaultColor = Color.Black
                };
                Add(_silverAwardLabel);

                _bronzeAwardLabel = new DoubleText("", "",
                                                 Vector2.Lerp(center + new Vector2(0, -50),
                                                              widgetCenter + new Vector2(0, -50), 0.1f), 0f)
                {
                    Rotation = rotation,
                    Alignment = XFrameAlignment.Bottom,
                    DefaultColor = Color.Black
                };
                Add(_bronzeAwardLabel);

                // Hidden until its request succeeds or fails. Uncovering hides it again.
                _localScoreText = new XFrameText(Strings.YOU + ": -",
                                                  Vector2.Lerp(center + new Vector2(0, 75),
                                                               widgetCenter + new Vector2(0, 75), 0.08f))
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.Bottom,
                        Color = Color.White,
                        Visible = false
                    };

                Add(_localScoreText);

                _globalScoreText = new XFrameText(Strings.GLOBAL + ": -",
                                                  Vector2.Lerp(center + new Vector2(0, 100),
                                                               widgetCenter + new Vector2(0, 100), 0.08f))
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.Bottom,
                        Visible = false,
                        Color = Color.White
                    };

                Add(_globalScoreText);

                // Placed over the preview so the spinner covers the image while scores load.
                _loadingIndicator = new LoadingIndicator(_preview.Position);
                Add(_loadingIndicator);
            }
            else
            {
                // The fill is XP / RequiredXP. For example, 300 of 1000 XP gives 0.3.
                XFrameProgressIndicator xpProgress = new XFrameProgressIndicator(Vector2.Lerp(center, widgetCenter, 0.5f))
                    {
                        Rotation = rotation,
                        SliderPosition =
                            (1 / (float) trackData.RequiredXP)*Profile.GetProfile().XP,
                        RightMargin = 35,
                        FillColor = Game.Theme.HighlightColor*0.5f,
                        FillHeight = 25
                    };
                Add(xpProgress, new XTextureLoadingParameters("UI//scroller2", "UI//toggle2", "UI//ListItem"));
                // Animates the bar from 0 to that fill each time _animator runs, which happens on
                // every page flip.
                _animator.AddListener(new XFrameProgressIndicatorAnimationListener(xpProgress,0,xpProgress.SliderPosition));
                // Shows current and required XP, for example "300/1000 XP".
                XFrameText xp = new XFrameText(Profile.GetProfile().XP + "/" + TrackData.RequiredXP + " XP",
                                               Vector2.Lerp(center, widgetCenter, 0.5f) +
                                               new Vector2(0, 50))
                    {
                        Rotation = rotation,
                        Alignment = XFrameAlignment.BottomLeft,
                        Color = Color.White*0.5f
                    };
                Add(xp, new XSpriteBatchTextLoadingParameters("UI//minifont"));
            }
        }

        /// <summary>
        /// The null checks cover locked tabs. Only the scale part of the blink is disabled; Blink
        /// stays set on both buttons.
        /// </summary>
        private void Scene_OnSceneInitialized(XScene scene)
        {
            if (_modeText != null)
            {
                _modeText.BlinkAnimator.AnimateScale = false;
            }
            if (_lapText != null)
            {
                _lapText.BlinkAnimator.AnimateScale = false;
            }
        }

        public XFrameTabbedPanel Owner { get; private set; }

        public event LapCountChanged OnLapCountChanged;
        public event ModeChanged OnModeChanged;

        /// <summary>
        /// Called by the scene to build factory entities. Adding the animator here lets the scene
        /// run it.
        /// </summary>
        public void Build(XScene scene)
        {
            scene.Add(_animator);
        }

        /// <summary>
        /// When the mode screen finishes closing, OnModeChanged is raised, whether or not the mode
        /// was changed.
        /// </summary>
        private void _modeText_OnSelected(AnimatedTextButton button)
        {
            GameModeScreen screen = new GameModeScreen(this);
            screen.OnScreenFinishedClosing+=screen_OnScreenFinishedClosing;
            Owner.Scene.Game.AddScreen(screen);
        }

        void screen_OnScreenFinishedClosing(Dalderel.ScreenManagement.XGameScreen screen)
        {
            if (OnModeChanged != null)
            {
                OnModeChanged(this);
            }
        }

        /// <summary>
        /// Loads the leaderboard screen through a loading screen, with the track's mode as its only
        /// parameter.
        /// </summary>
        private void _preview_OnSelected(AnimatedTextureButton button)
        {
            XLoadingScreen.Load(Scene.Game, false, new InstanceParameters { Type = typeof(LeaderboardScreen), Parameters = new object[] { TrackData.GetMode() } });
        }

        /// <summary>
        /// When the lap screen finishes closing, OnLapCountChanged is raised, whether or not the
        /// count was changed.
        /// </summary>
        private void _lapText_OnSelected(AnimatedTextButton button)
        {
            LapScreen screen = new LapScreen(this);
            screen.OnScreenFinishedClosing += screen_OnScreenFinishedClosing2;
            Owner.Scene.Game.AddScreen(screen);
        }

        void screen_OnScreenFinishedClosing2(Dalderel.ScreenManagement.XGameScreen screen)
        {
            if (OnLapCountChanged != null)
            {
                OnLapCountChanged(this);
            }
        }
        
        /// <summary>
        /// Restarting on each end makes the hint animation repeat without a stop.
        /// </summary>
        private void hintAnimator_OnAnimationEnded(IXAnimator animator)
        {
            animator.Activate();
        }

        /// <summary>
        /// Builds only the children that exist, so locked tabs skip all of these.
        /// </summary>
        private void Scene_OnSceneFactoriesBuilt(XScene scene)
        {
            if (_goldAwardLabel != null)
            {
                _goldAwardLabel.Build(scene);
            }
            if (_silverAwardLabel != null)
            {
                _silverAwardLabel.Build(scene);
            }
            if (_bronzeAwardLabel != null)
            {
                _bronzeAwardLabel.Build(scene);
            }
            if (_lapText != null)
            {
                _lapText.Build(scene);
            }
            if (_preview!=null)
            {
                _preview.Build(scene);
            }
            if (_lapText != null)
            {
                _lapText.Build(scene);
            }
            if (_modeText != null)
            {
                _modeText.Build(scene);
            }
        }


        /// <summary>
        /// The indicator stays up while the global request is still running. The top entry gives
        /// this user's time and rank, for example "YOU: &lt;time&gt; #12". Any exception, such as
        /// on an empty list, falls back to the failure text.
        /// </summary>
        private void LocalControllerScoresLoaded(object sender, RequestControllerEventArgs<IScoresController> e)
        {
            _loadingIndicator.Visible = _globalController.IsProcessing;
            _loadingIndicator.Active = _globalController.IsProcessing;
            try
            {
                _localScoreText.Text = "YOU: " + _localController.Scores[0].ResultAsTimeSpan.ToString(Constants.TimeFormatter) + " #" + _localController.Scores[0].Rank;
                _localScoreText.Visible = true;
            }
            catch (Exception)
            {
                LocalControllerRequestFailed(sender,null);
            }            
        }

        /// <summary>
        /// Also called with null event args from the loaded handler, so it must not read e. It
        /// resets the line to the "-" placeholder and shows it.
        /// </summary>
        private void LocalControllerRequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            _loadingIndicator.Visible = _globalController.IsProcessing;
            _loadingIndicator.Active = _globalController.IsProcessing;
            _localScoreText.Text = Strings.YOU + ": -";
            _localScoreText.Visible = true;
            _localScoreText.Visible = true;
        }

        /// <summary>
        /// Reads only the first entry, the single top result the Range(0, 1) request asked for. It
        /// shows that time with no rank.
        /// </summary>
        private void GlobalControllerScoresLoaded(object sender, RequestControllerEventArgs<IScoresController> e)
        {
            _loadingIndicator.Visible = _localController.IsProcessing;
            _loadingIndicator.Active = _localController.IsProcessing;
            try
            {
                _globalScoreText.Text = Strings.GLOBAL + ": " + _globalController.Scores[0].ResultAsTimeSpan.ToString(Constants.TimeFormatter);
                _globalScoreText.Visible = true;
            }
            catch (Exception)
            {
                GlobalControllerRequestFailed(sender,null);
            }
        }

        /// <summary>
        /// It mirrors the local failure path for the global line.
        /// </summary>
        private void GlobalControllerRequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            _loadingIndicator.Visible = _localController.IsProcessing;
            _loadingIndicator.Active = _localController.IsProcessing;
            _globalScoreText.Text = Strings.GLOBAL + ": -";
            _globalScoreText.Visible = true;
        }

        /// <summary>
        /// After base initialization it subscribes to the panel tracker's flip and to the screen's
        /// enabling and uncovering events, which drive the refresh.
        /// </summary>
        public override void Initialize(XScene scene,
                                        Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            Owner.Tracker.OnFlipStarted += Tracker_OnFlipStarted;
            Owner.Scene.OnScreenStartedEnabling += Scene_OnScreenStartedEnabling;
            Owner.Scene.OnScreenStartedUncovering += Scene_OnScreenStartedUncovering;
        }

        /// <summary>
        /// Replays every listener on the shared animator, including the XP bar fill.
        /// </summary>
        private void Tracker_OnFlipStarted(PageFlipTracker tracker)
        {
            _animator.Activate();
        }


        /// <summary>
        /// Returns at once for locked tabs. Award times are the per-round times added LapCount
        /// times, and rewards are the per-round reward times LapCount. For example, 0:30 per round
        /// and a 100 reward over 3 laps gives 1:30 and "300 $". Modes other than CLASSIC show a
        /// place string instead of a time.
        /// </summary>
        private void Scene_OnScreenStartedUncovering(Dalderel.ScreenManagement.XGameScreen screen)
        {
            if (_goldAwardLabel == null)
                return;
            TimeSpan time = TimeSpan.Zero;
            for (int i = 0; i < TrackData.LapCount; i++)
                time += TrackData.GoldTimePerRound;
            _goldAwardLabel.Text1 = (TrackData.GoldReward*TrackData.LapCount) + " $";
            _goldAwardLabel.Text2 = TrackData.GameMode == GameMode.CLASSIC?time.ToString(Constants.TimeFormatter):Strings.first;
            time = TimeSpan.Zero;
            for (int i = 0; i < TrackData.LapCount; i++)
                time += TrackData.SilverTimePerRound;
            _silverAwardLabel.Text1 = (TrackData.SilverReward * TrackData.LapCount) + " $";
            _silverAwardLabel.Text2 = TrackData.GameMode == GameMode.CLASSIC ? time.ToString(Constants.TimeFormatter) : Strings.second;
            time = TimeSpan.Zero;
            for (int i = 0; i < TrackData.LapCount; i++)
                time += TrackData.BronzeTimePerRound;
            _bronzeAwardLabel.Text1 = (TrackData.BronzeReward * TrackData.LapCount) + " $";
            _bronzeAwardLabel.Text2 =TrackData.GameMode == GameMode.CLASSIC?time.ToString(Constants.TimeFormatter):Strings.third;
            // Lap and mode may have changed in the screens just closed, so their labels refresh on
            // every uncover.
            UpdateMode();
            UpdateLapCount();
            // Cancels any request still running before new ones start, so a late reply from the
            // previous load is dropped.
            if (_globalController.IsProcessing)
            {
                _globalController.Cancel();
            }
            if (_localController.IsProcessing)
            {
                _localController.Cancel();
            }
            _globalScoreText.Visible = false;
            _localScoreText.Visible = false;
            _loadingIndicator.Visible = true;
            _loadingIndicator.Active = true;
            // Asks the global list for one entry starting at 0, the best time for this mode.
            _globalController.LoadScores(_globalController.GlobalSearchList, new Range(0, 1), TrackData.GetMode());
            // Without a signed-in session no local request starts, so the local line stays hidden
            // after this reset.
            if (Game.PridavexClient.Session.IsAuthenticated)
            {
                _localController.LoadScores(_localController.GlobalSearchList, Game.PridavexClient.Session.User, 1, TrackData.GetMode());
            }
        }

        /// <summary>
        /// Enabling needs the same refresh as uncovering, so it reuses that handler.
        /// </summary>
        private void Scene_OnScreenStartedEnabling(Dalderel.ScreenManagement.XGameScreen screen)
        {
            Scene_OnScreenStartedUncovering(screen);
        }

        /// <summary>
        /// The incoming Y is discarded and replaced by X / 800 * -70. An X of 400 gives Y = -35,
        /// and -800 gives 70, so the tab rises or drops as it slides sideways.
        /// </summary>
        public override void Draw(Vector2 offset)
        {
            base.Draw(new Vector2(offset.X, offset.X/800f*-70f));
        }

        public override string ToString()
        {
            return TrackData.Name;
        }

        /// <summary>
        /// Null-safe for locked tabs. The mode is shown by its enum name.
        /// </summary>
        public void UpdateMode()
        {
            if (_modeText != null)
            {
                _modeText.Text = Strings.MODE+": " + TrackData.GameMode.ToString();
            }
        }

        /// <summary>
        /// Null-safe for locked tabs. The text shows the current TrackData.LapCount.
        /// </summary>
        public void UpdateLapCount()
        {
            if (_lapText != null)
            {
                _lapText.Text = Strings.LAPS+": " + TrackData.LapCount;
            }
        }
    }
}
