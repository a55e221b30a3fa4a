/*
 * Shows a player's profile: the name, four stat lines, a profile picture with frame and country
 * flag, and a menu to go back or to add or remove the player as a friend. The constructor builds
 * every control hidden. Enabling, uncovering or reactivating the game then reloads the user by
 * login through a users controller and recomputes visibility from that controller's state. When
 * the user arrives, the screen fills in the texts, starts a friends request that picks ADD or
 * REMOVE, downloads the profile image with a WebClient and loads a flag texture from content. For
 * the session's own user, tapping the name renames the player and tapping the picture uploads a
 * chosen photo; failures go to message boxes, the console or the error text.
 */
using System;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using TallaNia.UI.Controls;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using TallaNia.Screens;
using System.Net;
using System.Windows;
using Microsoft.Phone.Tasks;

namespace TallaNia.Screens
{
    /// <summary>
    /// Built around the user passed in, which is replaced by the freshly loaded user once the users
    /// request returns.
    /// </summary>
    public class PlayerScreen : MenuBaseScreen
    {
        /// <summary>
        /// Only the logo, the loading indicator and the back item start out usable; everything else
        /// waits for PlayerScreen_OnScreenStartedEnabling or the load handlers.
        /// </summary>
        public PlayerScreen(User user) : base(Strings.PLAYER_DETAILS, true)
        {
            _user = user;

            var item = new MenuTextureItem(new Vector2(760, 30), new Vector2(0, 0));
            item.InputActive = false;
            item.DrawOderIndex = 300;
            Add(item, new XTextureLoadingParameters("UI//pridavex_mini"));

            // min and max are the ends of a slanted line, and Lerp places controls along it: with
            // x = 800t and y = 275 - 70t, t = 0.5 gives (400, 240), t = 0.95 gives (760, 208.5)
            // and t = 0.15 gives (120, 264.5).
            var min = new Vector2(0, 275);
            var max = new Vector2(800, 205);

            _error = new XFrameText("Ooops, something just went wrong,\n         please try again later!", Vector2.Lerp(min, max,0.5f));
            _error.Rotation = MathHelper.ToRadians(-5);
            _error.Alignment = XFrameAlignment.Center;
            _error.Visible = false;
            _error.Color = Theme.HighlightColor;
            Add(_error, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _loadingIndicator = new LoadingIndicator(new Vector2(400, 240));
            Add(_loadingIndicator);

            // The name sits 100 px above the 0.95 point at (760, 108.5), right-aligned. The four
            // detail lines follow at 50 px steps, down to y = 308.5.
            _logon = new AnimatedTextButton("", Vector2.Lerp(min, max, 0.95f)+new Vector2(0,-100), 1);
            _logon.Rotation = MathHelper.ToRadians(-5);
            _logon.Alignment = XFrameAlignment.Right;
            _logon.Visible = false;
            _logon.InputActive = false;
            _logon.OnTapped += _logon_OnButtonTaped;
            Add(_logon, new XSpriteBatchTextLoadingParameters("UI//smallfont"));


            _details1 = new AnimatedTextButton("details", Vector2.Lerp(min, max, 0.95f) + new Vector2(0, -50), 2);
            _details1.Rotation = MathHelper.ToRadians(-5);
            _details1.Alignment = XFrameAlignment.Right;
            _details1.Visible = false;
            _details1.InputActive = false;
            // Multiplying white by 0.75 dims the detail lines against the name.
            _details1.DefaultColor = Color.White*0.75f;
            Add(_details1, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _details2 = new AnimatedTextButton("details", Vector2.Lerp(min, max, 0.95f) + new Vector2(0, 0), 3);
            _details2.Rotation = MathHelper.ToRadians(-5);
            _details2.Alignment = XFrameAlignment.Right;
            _details2.Visible = false;
            _details2.InputActive = false;
            _details2.DefaultColor = Color.White*0.75f;
            _details2.OnTapped += _details2_OnButtonTaped;
            Add(_details2, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _details3 = new AnimatedTextButton("details", Vector2.Lerp(min, max, 0.95f) + new Vector2(0, 50), 4);
            _details3.Rotation = MathHelper.ToRadians(-5);
            _details3.Alignment = XFrameAlignment.Right;
            _details3.Visible = false;
            _details3.DefaultColor = Color.White * 0.75f;
            Add(_details3, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _details4 = new AnimatedTextButton("details", Vector2.Lerp(min, max, 0.95f) + new Vector2(0, 100), 5);
            _details4.Rotation = MathHelper.ToRadians(-5);
            _details4.Alignment = XFrameAlignment.Right;
            _details4.Visible = false;
            _details4.DefaultColor = Color.White * 0.75f;
            Add(_details4, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _profileImage = new AnimatedTextureButton(Vector2.Lerp(min, max, 0.15f), -1);
            _profileImage.Rotation = MathHelper.ToRadians(-5);
            _profileImage.Visible = false;
            _profileImage.DrawOderIndex = 10;
            _profileImage.InputActive = false;
            _profileImage.InputUpdateOderIndex = -10;
            _profileImage.OnTapped += _profileImage_OnButtonTaped;
            Add(_profileImage, new XTextureLoadingParameters("UI//profile"));

            _profileFrame = new AnimatedTextureButton(Vector2.Lerp(min, max, 0.15f), -1);
            _profileFrame.Rotation = MathHelper.ToRadians(-5);
            _profileFrame.Visible = false;
            _profileFrame.DrawOderIndex = 11;
            Add(_profileFrame, new XTextureLoadingParameters("UI//profileFrame"));

            // The flag is offset 48 px right and 48 px down from the profile image position.
            _countryImage = new AnimatedTextureButton(Vector2.Lerp(min, max, 0.15f) + new Vector2(48, 48), -1);
            _countryImage.Rotation = MathHelper.ToRadians(-5);
            _countryImage.Visible = false;
            _countryImage.DrawOderIndex = 12;
            Add(_countryImage);

            // Placed on the frame and shown only while the profile image download is busy.
            _imageIndicator = new LoadingIndicator(_profileFrame.Position);
            _imageIndicator.Visible = false;
            _imageIndicator.Active = false;
            _imageIndicator.DrawOderIndex = 13;
            Add(_imageIndicator);

            _back = new MenuLineItem(Strings.BACK, 1);
            _back.Rotation = MenuBaseScreen.Rotation;
            _back.OnSelected += _back_OnSelected;
            Add(_back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_back);

            // Starts hidden, inactive and faded to half colour. friendController_UserLoaded sets
            // its text, restores the colour from _back and shows it.
            _changeFriendship = new MenuLineItem("    ADD", -2);
            _changeFriendship.Rotation = MenuBaseScreen.Rotation;
            _changeFriendship.InputActive = false;
            _changeFriendship.Visible = false;
            _changeFriendship.Color *= 0.5f;
            _changeFriendship.OnSelected += _changeFriendship_OnSelected;
            Add(_changeFriendship, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_changeFriendship);

            // Created once and reused for every reload; its handlers stay attached until Unload.
            _userController = Game.PridavexClient.CreateUsersController();
            _userController.RequestFailed += UserControllerRequestFailed;
            _userController.UsersLoaded += UserControllerUsersLoaded;

            // This client may be swapped for a new one in UserControllerUsersLoaded if a download
            // is still running.
            _profileImageDownloader = new WebClient();
            _profileImageDownloader.OpenReadCompleted += new OpenReadCompletedEventHandler(_profileImageDownloader_OpenReadCompleted);

            // Enabling and uncovering both lead to the same refresh. After scene init,
            // Game_Activated leads there as well.
            OnScreenStartedEnabling += PlayerScreen_OnScreenStartedEnabling;
            OnScreenStartedUncovering += PlayerScreen_OnScreenStartedUncovering;
            OnSceneInitialized += PlayerScreen_OnSceneInitialized;
            OnScreenStartedClosing += PlayerScreen_OnScreenStartedClosing;
        }

        /// <summary>
        /// Closing animates out only the profile controls; menu items, the error text and the
        /// indicators are left to the base screen.
        /// </summary>
        private void PlayerScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            _logon.StartDisappearAnimation();

            _details1.StartDisappearAnimation();
            _details2.StartDisappearAnimation();
            _details3.StartDisappearAnimation();
            _details4.StartDisappearAnimation(); 

            _profileFrame.StartDisappearAnimation();
            _profileImage.StartDisappearAnimation();
            _countryImage.StartDisappearAnimation();
        }

        /// <summary>
        /// _isFriend, set by friendController_UserLoaded, decides between remove and add. The
        /// request uses a local controller whose only handled event is failure, and the item is
        /// disabled until a later friends load turns it back on.
        /// </summary>
        private void _changeFriendship_OnSelected(AnimatedTextButton button)
        {
            IUserController controller = Game.PridavexClient.CreateUserController();
            controller.RequestFailed += controller_RequestFailed;
            if (_isFriend)
            {
                controller.RemoveFriend(_user);
            }
            else
            {
                controller.AddFriend(_user);
            }
            _changeFriendship.InputActive = false;
        }


        private void _back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// The friends list opens only for the session's own user, through a loading screen that
        /// passes the user to FriendsScreen.
        /// </summary>
        private void _details2_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            if (_user.OwnsCurrentSession)
            {
                XLoadingScreen.Load(
                        Game,
                        false,
                        new InstanceParameters
                        {
                            Type = typeof(FriendsScreen),
                            Parameters = new object[]
                                {
                                        _user
                                }
                        });
            }

        }

        /// <summary>
        /// Decodes the downloaded stream into a texture scaled to the profile image size; a decode
        /// error is logged and the old texture stays. A cancelled download was replaced by a new
        /// one, so the indicator is left on for the new download's completion to clear.
        /// </summary>
        void _profileImageDownloader_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled)
            {
                try
                {

                    var textureDecoded = Microsoft.Xna.Framework.Graphics.Texture2D.FromStream(this.Game.GraphicsDevice,
                                                                     e.Result, (int)_profileImage.Size.X, (int)_profileImage.Size.Y, false);
                    if (textureDecoded != null)
                    {
                        _profileImage.Texture = textureDecoded;
                    }
                }
                catch (Exception ex)
                {
                    XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                }
            }
            if (!e.Cancelled)
            {
                _imageIndicator.Active = false;
                _imageIndicator.Visible = false;
            }
        }

        #region Unload/Load

        /// <summary>
        /// Detaches the activation, users, download and friends handlers, so that later completions
        /// no longer reach this screen.
        /// </summary>
        public override void Unload()
        {
            Game.Activated -= Game_Activated;


            if (_userController != null)
            {
                _userController.RequestFailed -= UserControllerRequestFailed;
                _userController.UsersLoaded -= UserControllerUsersLoaded;
            }

            if (_profileImageDownloader != null)
            {
                // C# delegate equality compares target and method, so a freshly built handler
                // removes the one added earlier.
                _profileImageDownloader.OpenReadCompleted -= new OpenReadCompletedEventHandler(_profileImageDownloader_OpenReadCompleted);
            }


            if (_friendController != null)
            {
                // Only the latest friends controller is held in _friendController, so it is the
                // one detached here.
                _friendController.RequestFailed -= friendController_RequestFailed;
                _friendController.FriendsLoaded -= friendController_UserLoaded;
            }

            base.Unload();
        }

        /// <summary>
        /// Game.Activated is attached here and removed in Unload. Scale blinking is turned off for
        /// the frame, the second detail line and the name.
        /// </summary>
        private void PlayerScreen_OnSceneInitialized(XScene scene)
        {
            Game.Activated += Game_Activated;

            _profileFrame.BlinkAnimator.AnimateScale = false;
            _details2.BlinkAnimator.AnimateScale = false;
            _logon.BlinkAnimator.AnimateScale = false;
        }

        #endregion

        /// <summary>
        /// Returning to the app reruns the refresh, which reloads the user.
        /// </summary>
        private void Game_Activated(object sender, EventArgs e)
        {
            PlayerScreen_OnScreenStartedEnabling(this);
        }

        private void PlayerScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            PlayerScreen_OnScreenStartedEnabling(screen);
        }

        /// <summary>
        /// Starts a load unless one is already running, then derives every control's state from the
        /// controller. IsProcessing is read after LoadUser, so a request in flight shows the
        /// loading indicator and hides the rest. An Error shows only _error, and otherwise the
        /// profile controls are shown.
        /// </summary>
        private void PlayerScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            if (!_userController.IsProcessing)
            {
                _userController.LoadUser(_user.Login);
            }

            _logon.Visible = !_userController.IsProcessing && _userController.Error == null;
            // Only the session's own user can tap the name to rename it.
            _logon.InputActive = _logon.Visible && _user.OwnsCurrentSession;
            _logon.Blink = _logon.InputActive;

            if (_logon.Visible)
            {
                _logon.StartAppearAnimation();
            }

            // Always hidden here; only a completed friends request brings the item back.
            _changeFriendship.Visible = false;
            _changeFriendship.InputActive = false;

            _details1.Visible = _logon.Visible;
            _details1.InputActive = _details1.Visible;

            _details2.Visible = _logon.Visible;
            // The second detail line is tappable and blinks whenever it is visible;
            // _details2_OnButtonTaped itself checks ownership.
            _details2.InputActive = _details2.Visible;
            _details2.Blink = _details2.InputActive;

            _details3.Visible = _logon.Visible;
            _details4.Visible = _logon.Visible;

            if (_details1.Visible)
            {
                _details1.StartAppearAnimation();
            }

            if (_details2.Visible)
            {
                _details2.StartAppearAnimation();
            }

            if (_details3.Visible)
            {
                _details3.StartAppearAnimation();
            }

            if (_details4.Visible)
            {
                _details4.StartAppearAnimation();
            }

            _countryImage.Visible = _logon.Visible;
            _error.Visible = !_userController.IsProcessing && _userController.Error != null;

            _profileImage.Visible = _logon.Visible;
            // Picture tapping, which uploads a photo, is limited to the session's own user.
            _profileImage.InputActive = _profileImage.Visible && _user.OwnsCurrentSession;
            _profileImage.Blink = _profileImage.InputActive;

            _profileFrame.Visible = _logon.Visible;
            _profileImage.InputActive = _profileImage.InputActive && _profileFrame.Visible;


            // Follows the WebClient's busy state, so a download from an earlier load keeps the
            // indicator showing.
            _imageIndicator.Visible = _profileImageDownloader.IsBusy;
            _imageIndicator.Active = _imageIndicator.Visible;

            _loadingIndicator.Visible = _userController.IsProcessing;
            _loadingIndicator.Active = _loadingIndicator.Visible;

            if (_profileFrame.Visible)
            {
                _profileFrame.StartAppearAnimation();
            }

            if (_profileImage.Visible)
            {
                _profileImage.StartAppearAnimation();
            }

            if (_countryImage.Visible)
            {
                _countryImage.StartAppearAnimation();
            }
        }

        /// <summary>
        /// Takes the first returned user. An empty list or any other exception lands in the outer
        /// catch, which switches the screen to its error state.
        /// </summary>
        private void UserControllerUsersLoaded(object sender, RequestControllerEventArgs<IUsersController> e)
        {
            try
            {
                _user = e.Controller.Users[0];

                _loadingIndicator.Visible = false;
                _loadingIndicator.Active = false;

                // Chained assignment shows both the frame and the image.
                _profileFrame.Visible =
                _profileImage.Visible = true;
                _logon.Text = Tools.GetDrawableString(_user.Login, _logon.Font);
                _logon.Visible = true;
                _logon.InputActive = _user.OwnsCurrentSession;
                _logon.Blink = _logon.InputActive;

                _details1.Visible = true;
                _details2.Visible = true;
                _details3.Visible = true;
                _details4.Visible = true;

                // Each stat line has its own try, so a missing Counters or ChallengeStatistics
                // blanks only the line that needs it.
                try
                {
                    _details1.Text = "games: " + _user.Counters.Games;
                }
                catch
                {
                    _details1.Text = "";
                }

                try
                {
                    _details2.Text = "friends: " + _user.Counters.Friends;
                }
                catch
                {

                    _details2.Text = "";
                }

                try
                {
                    _details3.Text = "achievements: " + _user.Counters.TotalAchievements;
                }
                catch
                {
                    _details3.Text = "";
                }

                try
                {
                    // For example, Won 3 and Count 7 give "has won 3 of 7 challenges".
                    _details4.Text = "has won " + _user.ChallengeStatistics.Won + " of " + _user.ChallengeStatistics.Count + " challenges";
                }
                catch
                {
                    _details4.Text = "";
                }

                _details2.InputActive = true;
                _details2.Blink = _details2.InputActive;


                _profileImage.InputActive = _user.OwnsCurrentSession;
                // The frame blinks exactly when the picture can be tapped, which is only for the
                // session's own user.
                _profileFrame.Blink = _profileImage.InputActive;


                // A friends request from an earlier load that is still running is cancelled before
                // a new controller replaces it.
                if (_friendController != null && _friendController.IsProcessing)
                {
                    _friendController.Cancel();
                }

                _friendController = Game.PridavexClient.CreateUserController();
                _friendController.RequestFailed += friendController_RequestFailed;
                _friendController.FriendsLoaded += friendController_UserLoaded;
                // Its result is searched for _user's ID in friendController_UserLoaded.
                _friendController.LoadFriends();

                if (_user.HasValidImage)
                {
                    try
                    {
                        // A busy WebClient cannot start a second operation, so the running
                        // download is cancelled and a fresh client with the same handler takes
                        // over.
                        if (_profileImageDownloader.IsBusy)
                        {
                            _profileImageDownloader.CancelAsync();
                            _profileImageDownloader = new WebClient();
                            _profileImageDownloader.OpenReadCompleted += new OpenReadCompletedEventHandler(_profileImageDownloader_OpenReadCompleted);
                        }
                        // A malformed ImageURL makes the Uri constructor throw, which is logged,
                        // and the indicator is then never switched on.
                        _profileImageDownloader.OpenReadAsync(new Uri(_user.ImageURL));
                        _imageIndicator.Visible = true;
                        _imageIndicator.Active = true;
                    }
                    catch (Exception ex)
                    {
                        XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                    }
                }
                try
                {
                    // The asset name is the nationality appended to UI//Flags//. A missing asset
                    // throws, so the flag is hidden and the error logged.
                    var country = Content.Load<Texture2D>("UI//Flags//" + _user.Nationality);
                    _countryImage.Texture = country;
                    _countryImage.Visible = true;
                }
                catch (Exception ex)
                {
                    _countryImage.Visible = false;
                    XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                }

                _logon.StartAppearAnimation();
                _details1.StartAppearAnimation();
                _details2.StartAppearAnimation();
                _details3.StartAppearAnimation();
                _details4.StartAppearAnimation();
                _profileFrame.StartAppearAnimation();
                _profileImage.StartAppearAnimation();
                _countryImage.StartAppearAnimation();
            }
            catch (Exception ex)
            {
                // The failure handler ignores its arguments, so passing null is enough to show the
                // error state.
                UserControllerRequestFailed(null, null);
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }

        }

        /// <summary>
        /// Hides every profile control, including the friendship item, and shows the error text
        /// whatever the controller's Error holds.
        /// </summary>
        private void UserControllerRequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;

            // One chained assignment sets all of these flags to false.
            _details1.Visible =
            _details2.Visible =
            _details3.Visible =
            _details4.Visible =
            _countryImage.Visible =
            _imageIndicator.Visible =
            _imageIndicator.Active =
            _logon.Visible =
            _logon.InputActive =
            _profileFrame.Visible =
            _profileImage.Visible =
            _profileImage.InputActive =
            _changeFriendship.Visible =
            _changeFriendship.InputActive = false;

            _error.Visible = true;
        }
        #region Friends

        /// <summary>
        /// Friends request failures are only logged; the friendship item simply stays hidden.
        /// </summary>
        void friendController_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            XConsole.GetConsoleInstance().WriteLine(e.ToString(), Color.Red);
        }

        /// <summary>
        /// The session's own profile never gets the friendship item. For others, a linear scan by
        /// ID sets _isFriend, and the item shows REMOVE on a match, otherwise ADD.
        /// </summary>
        void friendController_UserLoaded(object sender, RequestControllerEventArgs<IUserController> e)
        {
            if (_user.OwnsCurrentSession)
                return;

            _isFriend = false;

            foreach (User user in e.Controller.Friends)
            {
                if (user.ID == _user.ID)
                {
                    _isFriend = true;
                    break;
                }
            }

            _changeFriendship.Text = _isFriend ? "REMOVE" : "    ADD";
            _changeFriendship.InputActive = true;

            // Copying _back's colour undoes the half fade applied in the constructor.
            _changeFriendship.Color = _back.Color;
            _changeFriendship.Visible = true;
            _changeFriendship.StartAppearAnimation();

        }

        #endregion

        #region Profile name controlling

        /// <summary>
        /// The keyboard is prefilled with the session user's login. The name is tappable only when
        /// the shown user owns the session.
        /// </summary>
        private void _logon_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "player name", "please enter your nick-name", Game.PridavexClient.Session.User.Login, LogonEditCompleted, null);

        }

        /// <summary>
        /// Guide completion callback. The entered text is made drawable with the name's font, and
        /// only a non-null result is applied.
        /// </summary>
        private void LogonEditCompleted(IAsyncResult result)
        {
            string text = Tools.GetDrawableString(Guide.EndShowKeyboardInput(result), _logon.Font);

            if (result.IsCompleted && text != null)
            {
                // The label changes before the server request is sent; a failed update only shows
                // a message box.
                _logon.Text = text;
                IUserController controller = Game.PridavexClient.CreateUserController();
                controller.RequestFailed += LogonUpdateController_RequestFailed;
                // Sends the new name together with the session user's email.
                controller.Update(_logon.Text, Game.PridavexClient.Session.User.Email);
            }
        }

        private void LogonUpdateController_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            Guide.BeginShowMessageBox("Ooops!", "The profile name could not be changed, please try again later!", new string[] { "ok" }, 0, MessageBoxIcon.Error, null, null);
        }
        #endregion

        #region Friendship controlling

        /// <summary>
        /// Receives failures of both the add and the remove request, since
        /// _changeFriendship_OnSelected attaches it in either case.
        /// </summary>
        void controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            Guide.BeginShowMessageBox("Ooops!", "The player could not be added as friend, please try again later!", new string[] { "ok" }, 0, MessageBoxIcon.Error, null, null);
        }
        #endregion

        #region Profile image controlling

        /// <summary>
        /// Opens the phone's photo chooser; the result arrives in CaptureTaskCompleted.
        /// </summary>
        void _profileImage_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            PhotoChooserTask task = new PhotoChooserTask();
            task.Completed += new EventHandler<PhotoResult>(CaptureTaskCompleted);
            task.Show();

        }

        /// <summary>
        /// A cancelled chooser or an empty result is ignored. Otherwise the photo is decoded at the
        /// current texture's width and height, shown at once and uploaded from that texture.
        /// </summary>
        void CaptureTaskCompleted(object sender, PhotoResult e)
        {
            if (e.TaskResult != TaskResult.OK || e.ChosenPhoto == null)
            {
                return;
            }

            try
            {
                _profileImage.Texture = Microsoft.Xna.Framework.Graphics.Texture2D.FromStream(
                                                                Game.GraphicsDevice, e.ChosenPhoto,
                                                                _profileImage.Texture.Width, _profileImage.Texture.Height, false);

                IUserController controller = Game.PridavexClient.CreateUserController();
                controller.RequestFailed += imageUploadController_RequestFailed;
                controller.UpdateProfileImage(_profileImage.Texture);
            }
            catch (Exception ex)
            {
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                Guide.BeginShowMessageBox("Ooops!", "The profile image could not be uploaded, please try again later!", new string[] { "ok" }, 0, MessageBoxIcon.Error, null, null);
            }
            finally
            {
                // The chosen photo's stream is disposed whether decoding and upload succeed or
                // throw.
                e.ChosenPhoto.Dispose();
            }
        }

        /// <summary>
        /// Only a message is shown; the chosen image stays on screen.
        /// </summary>
        void imageUploadController_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {

            Guide.BeginShowMessageBox("Ooops!", "The profile image could not be uploaded, please try again later!", new string[] { "ok" }, 0, MessageBoxIcon.Error, null, null);
        }
        #endregion

        private readonly XFrameText _error;
        private readonly LoadingIndicator _loadingIndicator;
        private readonly AnimatedTextButton _logon;
        private readonly AnimatedTextureButton _profileFrame;
        private readonly AnimatedTextureButton _profileImage;
        private readonly AnimatedTextureButton _countryImage;
        /// <summary>
        /// Kept for the screen's lifetime, unlike _friendController.
        /// </summary>
        private readonly IUsersController _userController;


        private readonly AnimatedTextButton _details1;
        private readonly AnimatedTextButton _details2;
        private readonly AnimatedTextButton _details3;
        private readonly AnimatedTextButton _details4;

        private readonly LoadingIndicator _imageIndicator;
        private readonly MenuLineItem _back;
        private readonly MenuLineItem _changeFriendship;
        /// <summary>
        /// Replaced on each successful user load.
        /// </summary>
        private IUserController _friendController;
        /// <summary>
        /// Whether _user appeared in the last friends result; it chooses remove over add.
        /// </summary>
        private bool _isFriend = false;

        /// <summary>
        /// Not readonly, because a busy download is replaced by a new client.
        /// </summary>
        private WebClient _profileImageDownloader;
        /// <summary>
        /// Starts as the constructor argument and is overwritten by the loaded user.
        /// </summary>
        private User _user;
    }
}
