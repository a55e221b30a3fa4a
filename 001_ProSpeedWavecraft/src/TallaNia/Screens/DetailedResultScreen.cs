/*
 * Shows the result of a finished race and books its rewards. The constructor derives an award from
 * the game mode and the finishing place or time, turns it into credits and XP, then updates and
 * saves the player profile. It then lays out time, credits, XP and rank rows plus an award image,
 * all of which slide in through the appearance animator. Once the scene is initialized, count-up
 * animators fill the rows. The constructor also submits the time to the score service; a
 * successful submit triggers a rank query, and its result or any failure replaces the rank loading
 * indicator.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Dalderel;
using Dalderel.Animation;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;
using TallaNia.Elements;
using TallaNia.UI.Controls;
using System.Device.Location;
using Dalderel.XFrame.Helper;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;

namespace TallaNia.Screens
{
    public class DetailedResultScreen : MenuBaseScreen
    {
        #region Fields

        private readonly XFrameTexture _award;
        private readonly BoatData _boatData;
        /// <summary>
        /// Only this first score controller is kept in a field, and only its handlers are detached
        /// in Unload.
        /// </summary>
        private readonly IScoreController _controller;
        private readonly CreditsAnimator _creditsAnimator;
        private readonly XFrameText _creditsText;
        private readonly LoadingIndicator _rankLoadingIndicator;
        private readonly XFrameText _rankText;
        /// <summary>
        /// Holds the unlock banner; it stays null when the store reports no new items.
        /// </summary>
        private readonly BlastAd _ray;
        private readonly TimeAnimator _timeAnimator;
        private readonly XFrameText _timeText;
        private readonly TrackData _trackData;
        private readonly XPAnimator _xPanimator;
        private readonly XFrameText _xpText;

        #endregion

        #region Constructors

        /// <summary>
        /// All the work happens at construction: rewards are computed and the profile saved before
        /// anything is shown. xp and bonusCredits arrive as base amounts, before the award and lap
        /// adjustments.
        /// </summary>
        public DetailedResultScreen(BoatData boatData, TrackData trackData, TimeSpan time, uint xp, uint bonusCredits, TimeSpan airTime, bool perfectRace, int position)
            : base(Strings.RACE_RESULTS, true)
        {
            // This is the shared slide-and-fade animator. Every control listener below is attached
            // to it, and the enable, uncover, disable and close handlers activate it.
            AppearanceAnimator.AnimationTime = TimeSpan.FromSeconds(0.55f);
            AppearanceAnimator.AnimationPositionExponent = 3f;
            Add(AppearanceAnimator);

            #region Setup Stuff

            // Controls are placed on the line from startPos to endPos. Vector2.Lerp with t above 1
            // extrapolates past endPos; for example, t 1.10 gives x 880.
            Vector2 startPos = new Vector2(0, 275);
            Vector2 endPos = new Vector2(800, 205);

            uint credits = bonusCredits;

            Profile profile = Profile.GetProfile();

            #endregion

            #region Calculate Award

            // How much credits and experience is earned depends on the Award.

            Award award = Award.None;
            // Race mode awards by finishing place and classic mode by the track's time thresholds.
            // Any other mode, benchmark included, throws, so this screen must only be built for
            // race or classic results.
            switch (trackData.GameMode)
            {
                case GameMode.RACE:
                    switch (position)
                    {
                        case 1: // 1st
                            award = Award.Gold;
                            break;
                        case 2: // 2nd
                            award = Award.Silver;
                            break;
                        case 3: // 3rd
                            award = Award.Bronze;
                            break;
                        default: // end race
                            award = Award.None;
                            break;
                    }
                    break;
                case GameMode.CLASSIC:
                    award = trackData.GetAwardFromTime(time);
                    break;
                case GameMode.BENCHMARK:
                default:
                    throw new Exception();
            }

            #endregion

            #region Calculate Credits, XP and local scores

            // Worked example: Gold with bonusCredits 10, GoldReward 100, LapCount 3 and xp 200
            // gives credits 310 and xp 220 here. Bronze leaves xp unchanged, while None halves it
            // and pays half the bronze reward per lap.
            switch (award)
            {
                case Award.Gold:
                    credits += (uint)(trackData.GoldReward * trackData.LapCount);
                    xp = (uint)(1.10f * xp);
                    profile.GoldAwards += 1;
                    break;
                case Award.Silver:
                    credits += (uint)(trackData.SilverReward * trackData.LapCount);
                    xp = (uint)(1.05f * xp);
                    profile.SilverAwards += 1;
                    break;
                case Award.Bronze:
                    credits += (uint)(trackData.BronzeReward * trackData.LapCount);
                    profile.BronzeAwards += 1;
                    break;
                case Award.None:
                    credits += (uint)((trackData.BronzeReward / 2) * trackData.LapCount);
                    xp = (uint)(0.5f * xp);
                    break;
            }

            // Udate for multiple laps
            xp += (uint)((xp) * (trackData.LapCount - 1) * 0.05f);
            // Both values gain 5% per extra lap, applied to the already adjusted amounts.
            // Continuing the example, xp becomes 220 + 220*2*0.05 = 242 and credits 310 + 31 =
            // 341; a single lap adds nothing.
            credits += (uint)((credits) * (trackData.LapCount - 1) * 0.05f);

            // Store
            var newUnlocks = Store.GetStore().NewItemsUnlocked(credits, xp);

            // Profile
            profile.XP += xp;
            // The store check above receives only this race's earnings and runs before the profile
            // totals grow. Its boolean result later shifts the award image and decides whether the
            // unlock banner appears.
            profile.Credits += credits;
            profile.PlayedGames += 1;
            profile.PlayedTimeInMS += time.TotalSeconds;
            profile.AirTimeInMS += airTime.TotalSeconds;
            if (perfectRace)
                profile.PerfectRaces += 1;
            if (trackData.GameMode == GameMode.CLASSIC)
                profile.PlayedClassicGames += 1;
            // Per-boat and per-track play counters are created at 1 on the first play and
            // incremented after that. They are keyed by the boat's ItemID and the track's
            // LevelIndex, and the profile is serialized before any UI is built.
            if (profile.PlayedBoats.ContainsKey(boatData.ItemID))
                profile.PlayedBoats[boatData.ItemID] = (uint)(profile.PlayedBoats[boatData.ItemID] + 1);
            else
                profile.PlayedBoats.Add(boatData.ItemID, 1);
            if (profile.PlayedTracks.ContainsKey(trackData.LevelIndex))
                profile.PlayedTracks[trackData.LevelIndex] = (uint)(profile.PlayedTracks[trackData.LevelIndex] + 1);
            else
                profile.PlayedTracks.Add(trackData.LevelIndex, 1);

            // Persist
            profile.Serialize();

            #endregion

            #region Init Controls

            // Each text row sits at t 0.95 on the startPos–endPos line, shifted vertically by -80,
            // -27, 27 or 80 for time, credits, XP and rank. For the time row, (760, 208.5) shifted
            // by -80 gives (760, 128.5).
            _timeText = new XFrameText(Strings.TIME, Vector2.Lerp((startPos + new Vector2(0, -80)), (endPos + new Vector2(0, -80)), 0.95f))
                            {
                                Rotation = Rotation,
                                Alignment = XFrameAlignment.Right
                            };
            Add(_timeText, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            // EndPosition copies the position just assigned, so each listener must be created
            // after its control is placed. The start point at t 1.0 makes the row slide in from
            // the right.
            AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_timeText, Color.Transparent, Color.White)
                                               {
                                                   AnimatePosition = true,
                                                   EndPosition = _timeText.Position,
                                                   StartPosition = Vector2.Lerp((startPos + new Vector2(0, -80)), (endPos + new Vector2(0, -80)), 1.0f)
                                               });

            _creditsText = new XFrameText("$", Vector2.Lerp((startPos + new Vector2(0, -27)), (endPos + new Vector2(0, -27)), 0.95f))
            {
                Rotation = Rotation,
                Alignment = XFrameAlignment.Right
            };
            Add(_creditsText, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            // The start t grows by 0.10 per row (1.0, 1.10, 1.20, 1.30), so lower rows start
            // further right and travel further.
            AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_creditsText, Color.Transparent, Color.White)
                                               {
                                                   AnimatePosition = true,
                                                   EndPosition = _creditsText.Position,
                                                   StartPosition = Vector2.Lerp((startPos + new Vector2(0, -27)), (endPos + new Vector2(0, -27)), 1.10f)
                                               });

            _xpText = new XFrameText("XP", Vector2.Lerp((startPos + new Vector2(0, 27)), (endPos + new Vector2(0, 27)), 0.95f))
                          {
                              Rotation = Rotation,
                              Alignment = XFrameAlignment.Right
                          };
            Add(_xpText, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_xpText, Color.Transparent, Color.White)
                                               {
                                                   AnimatePosition = true,
                                                   EndPosition = _xpText.Position,
                                                   StartPosition = Vector2.Lerp((startPos + new Vector2(0, 27)), (endPos + new Vector2(0, 27)), 1.20f)
                                               });

            // The rank row starts with empty text, and the loading indicator is placed on its
            // position until a score-service callback fills it.
            _rankText = new XFrameText("", Vector2.Lerp((startPos + new Vector2(0, 80)), (endPos + new Vector2(0, 80)), 0.95f))
            {
                Rotation = Rotation,
                Alignment = XFrameAlignment.Right
            };
            Add(_rankText, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_rankText, Color.Transparent, Color.White)
            {
                AnimatePosition = true,
                EndPosition = _rankText.Position,
                StartPosition = Vector2.Lerp((startPos + new Vector2(0, 80)), (endPos + new Vector2(0, 80)), 1.30f)
            });

            // With new unlocks, the award image moves from t 0.25 to t 0.3 along the line, that is
            // from (200, 257.5) to (240, 254), next to the banner placed at t 0.1.
            _award = new XFrameTexture(Vector2.Lerp(startPos, endPos, (newUnlocks ? 0.3f : 0.25f)))
                         {
                             Rotation = Rotation,
                         };
            // The texture key follows the same award that set the rewards above.
            switch (award)
            {
                case Award.None:
                    Add(_award, new XTextureLoadingParameters("UI//No_Award"));
                    break;
                case Award.Bronze:
                    Add(_award, new XTextureLoadingParameters("UI//Bronze_Award"));
                    break;
                case Award.Silver:
                    Add(_award, new XTextureLoadingParameters("UI//Silver_Award"));
                    break;
                case Award.Gold:
                    Add(_award, new XTextureLoadingParameters("UI//Gold_Award"));
                    break;
            }
            // The award image, and the banner below, slide out from startPos itself rather than
            // from an extrapolated point.
            AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_award, Color.Transparent, Color.White)
                                               {
                                                   AnimatePosition = true,
                                                   EndPosition = _award.Position,
                                                   StartPosition = startPos
                                               });

            if (newUnlocks)
            {
                _ray = new BlastAd(Vector2.Lerp(startPos, endPos, 0.1f), "new items\n unlocked!")
                           {
                               Scale = 0.5f
                           };
                Add(_ray);
                AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_ray, Color.Transparent, Color.White)
                                                   {
                                                       AnimatePosition = true,
                                                       EndPosition = _ray.Position,
                                                       StartPosition = startPos
                                                   });
            }

            // These count-up animators run from zero to the final time, XP and credits. They are
            // only registered here; ResultScreen_OnSceneInitialized starts them.
            _timeAnimator = new TimeAnimator(TimeSpan.Zero, time, _timeText);
            Add(_timeAnimator);

            _xPanimator = new XPAnimator(0, xp, _xpText);
            Add(_xPanimator);

            _creditsAnimator = new CreditsAnimator(0, credits, _creditsText);
            Add(_creditsAnimator);

            _rankLoadingIndicator = new LoadingIndicator(_rankText.Position);
            Add(_rankLoadingIndicator);

            #endregion

            _boatData = boatData;
            _trackData = trackData;

            // This controller is stored so that Unload can detach its handlers. Its submit
            // callback starts the rank query.
            _controller = Game.PridavexClient.CreateScoreController();
            _controller.RequestFailed += _controller_RequestFailed;
            _controller.ScoreSubmitted += _controller_ScoreSubmitted;
            var score = _controller.CreateScore(time, trackData.GetMode());
            _controller.Submit(score);

            // When the mode's underlying value is 0, a second controller submits the average lap
            // time with mode argument 0. The average is total seconds divided by LapCount, so 90 s
            // over 3 laps gives 30 s. It shares both handlers, so its success also fires a rank
            // query for _trackData.GetMode(), and whichever rank callback arrives last sets the
            // text.
            if ((int)trackData.GameMode == 0)
            {
                var classicController = Game.PridavexClient.CreateScoreController();
                classicController.RequestFailed += _controller_RequestFailed;
                classicController.ScoreSubmitted += _controller_ScoreSubmitted;
                score = classicController.CreateScore(TimeSpan.FromSeconds(time.TotalSeconds / trackData.LapCount), 0);
                classicController.Submit(score);
            }

            #region Init Buttons

            // Retry
            var retry = new MenuLineItem(Strings.RETRY, -3f)
                            {
                                Rotation = Rotation,
                                SFX = MenuSound02
                            };
            // Each button is both added as a control with the small font and registered through
            // AddMenuLineItem.
            retry.OnSelected += retry_OnSelected;
            Add(retry, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(retry);

            // back to main
            var ok = new MenuLineItem(Strings.OK, -2f)
                         {
                             Rotation = Rotation,
                             SFX = MenuSound02
                         };
            ok.OnSelected += ok_OnSelected;
            Add(ok, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(ok);


            #endregion

            // Lifecycle events are wired last, after every control and animator they drive exists.
            OnSceneInitialized += ResultScreen_OnSceneInitialized;
            OnScreenStartedEnabling += ResultScreen_OnScreenStartedEnabling;
            OnScreenStartedDisabling += ResultScreen_OnScreenStartedDisabling;
            OnScreenStartedClosing += ResultScreen_OnScreenStartedClosing;
            OnScreenStartedUncovering += ResultScreen_OnScreenStartedUncovering;

            // Called only after the profile has been serialized.
            Game.UpdateLiveTile();
        }

        #endregion

        #region UX Methods

        /// <summary>
        /// Both exits go through LoadingScreen with a type to instantiate; OK returns to
        /// MainScreen.
        /// </summary>
        private void ok_OnSelected(AnimatedTextButton button)
        {
            LoadingScreen.Load(Game, true,
                               new InstanceParameters
                                   {
                                       Type = typeof(MainScreen)
                                   });
        }

        /// <summary>
        /// Retry rebuilds GameScene with the same track and boat, passed in that order.
        /// </summary>
        private void retry_OnSelected(AnimatedTextButton button)
        {
            LoadingScreen.Load(Game, true,
                               new InstanceParameters
                               {
                                   Type = typeof(GameScene),
                                   Parameters = new object[] { _trackData, _boatData }
                               });
        }

        /// <summary>
        /// Uncovering and enabling activate the appearance animator without arguments, while
        /// closing and disabling pass true to the same animator.
        /// </summary>
        private void ResultScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            AppearanceAnimator.Activate();
        }

        private void ResultScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            AppearanceAnimator.Activate(true);
        }

        private void ResultScreen_OnScreenStartedDisabling(XGameScreen screen)
        {
            AppearanceAnimator.Activate(true);
        }

        private void ResultScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            AppearanceAnimator.Activate();
        }

        /// <summary>
        /// Detaches the handlers from the stored controller, so a late reply to it does not reach
        /// an unloaded screen. base.Unload runs afterwards.
        /// </summary>
        public override void Unload()
        {
            if(_controller != null)
            {
                _controller.RequestFailed -= _controller_RequestFailed;
                _controller.ScoreSubmitted -= _controller_ScoreSubmitted;
            }

            base.Unload();
        }

        #endregion

        #region Animation

        /// <summary>
        /// Starts the three count-up animators once the scene is ready, rather than during
        /// construction.
        /// </summary>
        private void ResultScreen_OnSceneInitialized(XScene scene)
        {
            _xPanimator.Activate();
            _creditsAnimator.Activate();
            _timeAnimator.Activate();
        }

        #endregion

        #region Pridavex

        // score submitted: request ranking
        private void _controller_ScoreSubmitted(object sender, RequestControllerEventArgs<IScoreController> e)
        {
            // Each successful submit creates a new scores controller. It queries the global search
            // list for the session user, passing 1 and the track's mode.
            var controller = Game.PridavexClient.CreateScoresController();
            controller.RequestFailed += controller_RequestFailed;
            controller.ScoresLoaded += controller_ScoresLoaded;
            controller.LoadScores(controller.GlobalSearchList, Game.PridavexClient.Session.User, 1, _trackData.GetMode());
        }

        // ranking received: display
        private void controller_ScoresLoaded(object sender, RequestControllerEventArgs<IScoresController> e)
        {
            // Reads the rank of the first returned entry. If that throws, for example on an empty
            // result, the row shows the same error text as a failed request. In both paths the
            // loading indicator is hidden and deactivated.
            try
            {
                ulong myScoreRank = e.Controller.Scores[0].Rank;
                _rankLoadingIndicator.Visible = false;
                _rankLoadingIndicator.Active = false;
                _rankText.Text = Strings.RANK + ": #" + myScoreRank;
                _rankText.Visible = true;
            }
            catch (Exception)
            {
                _rankLoadingIndicator.Visible = false;
                _rankLoadingIndicator.Active = false;
                _rankText.Text = Strings.RANK + ": " + Strings.ERROR + "!";
                _rankText.Visible = true;
            }
        }

        // ranking request failed
        private void controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            // A failed rank query gives the same error display as a failed score submit.
            _rankLoadingIndicator.Visible = false;
            _rankLoadingIndicator.Active = false;
            _rankText.Text = Strings.RANK + ": " + Strings.ERROR + "!";
            _rankText.Visible = true;
        }

        // score request failed
        private void _controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            // A failed submit from either controller starts no rank query from that controller, so
            // this error text stays unless the other controller's rank callback overwrites it.
            _rankLoadingIndicator.Visible = false;
            _rankLoadingIndicator.Active = false;
            _rankText.Text = Strings.RANK + ": " + Strings.ERROR + "!";
            _rankText.Visible = true;
        }

        public override void HandleInput(XInputState input)
        {
            // Back leaves to MainScreen, as OK does, and the input still reaches base.HandleInput
            // afterwards.
            if (input.IsButtonPressed(Buttons.Back))
            {
                LoadingScreen.Load(Game, true, new InstanceParameters { Type = typeof(MainScreen) });
            }

            base.HandleInput(input);
        }

        #endregion
    }
}
