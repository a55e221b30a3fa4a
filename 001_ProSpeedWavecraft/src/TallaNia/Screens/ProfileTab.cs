/*
 * Shows the signed-in user's profile on a tab: a name button, a profile picture inside a frame, a
 * loading indicator and an error text. The constructor lays out the controls hidden, then either
 * handles an existing authenticated session at once or subscribes to the session controller and
 * starts authentication. Success shows the controls, fills in the login name and, if the user has
 * an image, downloads it in the background. Failure shows only the error text. Tapping the picture
 * takes a camera photo and uploads it. Tapping the name opens keyboard input and sends the new
 * name. Any failure from those two server calls restores the shown name and opens a message box.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using TallaNia.UI.Container;
using TallaNia.UI.Controls;

namespace TallaNia.Screens
{
    public class ProfileTab : RotatedTab
    {
        readonly XFrameText _error;
        readonly LoadingIndicator _loadingIndicator;
        readonly XFrameTexture _profileFrame;
        readonly XFrameTextureButton _profileImage;
        readonly XFrameTextButton _logon;

        public ProfileTab(int width, int height)
            : base(width, height)
        {
            // Every position below is interpolated along the slanted line from (0, 275) to (800,
            // 205), which matches the -5 degree rotation of the controls.
            Vector2 screenPosLocalTopLeft = new Vector2(0, 275);
            Vector2 screenPosLocalBottomRight = new Vector2(800, 205);

            // Lerp at 0.5 places the error text at (400, 240).
            _error = new XFrameText("Ooops, something just went wrong,\n         please try again later!", Vector2.Lerp(screenPosLocalTopLeft, screenPosLocalBottomRight, .5f))
                         {
                             Rotation = MathHelper.ToRadians(-5),
                             Alignment = Dalderel.XFrame.Helper.XFrameAlignment.Left,
                             Visible = false,
                             Color = Game.Theme.HighlightColor
                         };
            Add(_error, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            // Lerp at 0.95 gives (760, 208.5). The extra (0, -100) raises the name button to (760,
            // 108.5).
            _logon = new XFrameTextButton("", Vector2.Lerp(screenPosLocalTopLeft, screenPosLocalBottomRight, .95f) + new Vector2(0, -100)) { Rotation = MathHelper.ToRadians(-5), Alignment = Dalderel.XFrame.Helper.XFrameAlignment.Right, Visible = false };
            _logon.OnTapped += _logon_OnButtonTaped;
            Add(_logon, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            _loadingIndicator = new LoadingIndicator(new Vector2(400, 240));
            Add(_loadingIndicator);

            // The frame and the picture both sit at Lerp 0.15, which is (120, 264.5), so the
            // picture is drawn inside the frame.
            _profileFrame = new XFrameTexture(Vector2.Lerp(screenPosLocalTopLeft, screenPosLocalBottomRight, .15f))
                            {
                                Rotation = MathHelper.ToRadians(-5),
                                Visible = false
                            };
            Add(_profileFrame, new XTextureLoadingParameters("UI//profileFrame"));
            _profileImage = new XFrameTextureButton(Vector2.Lerp(screenPosLocalTopLeft, screenPosLocalBottomRight, .15f))
                            {
                                Rotation = MathHelper.ToRadians(-5),
                                Visible = false
                            };
            _profileImage.OnTapped += _profileImage_OnButtonTaped;
            Add(_profileImage, new XTextureLoadingParameters("UI//profile"));

            // With a session already authenticated, the success handler is called directly with
            // null arguments, which it does not read. Otherwise both events are hooked before
            // Authenticate is called.
            if (Game.PridavexClient.Session.IsAuthenticated)
            {
                PridavexSessionController_SessionAuthenticated(this, null);
            }
            else
            {
                Game.PridavexSessionController.RequestFailed += PridavexSessionController_RequestFailed;
                Game.PridavexSessionController.SessionAuthenticated += PridavexSessionController_SessionAuthenticated;
                Game.PridavexSessionController.Authenticate();
            }
        }

        void _profileImage_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            CameraCaptureTask camera = new CameraCaptureTask();
            camera.Completed += task_Completed;
            camera.Show();
        }

        void task_Completed(object sender, PhotoResult e)
        {
            // Returns without changes if the capture was not OK or gave no photo stream.
            if (e.TaskResult != TaskResult.OK || e.ChosenPhoto == null)
                return;

            // The photo appears locally before the upload. A failed upload resets only the name
            // text, not this texture.
            _profileImage.Texture = Texture2D.FromStream(((XGameScreen)Scene).Game.GraphicsDevice, e.ChosenPhoto);
            IUserController controller = Game.PridavexClient.CreateUserController();
            controller.RequestFailed += controller_RequestFailed;
            controller.UpdateProfileImage(_profileImage.Texture);
        }

        void _logon_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            // The name can be edited only once the success handler has made the button visible.
            // The keyboard starts with the current login.
            if (sender.Visible)
                Guide.BeginShowKeyboardInput(PlayerIndex.One, Strings.player_name,
                                             Strings.please_enter_your_nick_name,
                                             Game.PridavexClient.Session.User.Login, LogonEditCompleted, null);
        }

        private void LogonEditCompleted(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string name = Guide.EndShowKeyboardInput(result);
                // A null result from EndShowKeyboardInput means the input was cancelled, so
                // nothing is sent.
                if (name == null)
                    return;
                // The name is first passed through GetDrawableString with the button's font. The
                // server then receives that processed text, not the raw input.
                _logon.Text = Tools.GetDrawableString(name, _logon.Font);

                IUserController controller = Game.PridavexClient.CreateUserController();
                controller.RequestFailed += controller_RequestFailed;
                // Sends the new name together with the unchanged email from the session.
                controller.Update(_logon.Text, Game.PridavexClient.Session.User.Email);
            }
        }

        private void controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            // Undoes the name shown at once in LogonEditCompleted by restoring the session login.
            // This handler also runs for a failed image upload.
            _logon.Text = Tools.GetDrawableString(Game.PridavexClient.Session.User.Login, _logon.Font);

            // Error detail 4 gets a message that the nick-name is taken. Every other error gets a
            // general server-error message.
            if (e.Error.ErrorDetail == 4)
                Guide.BeginShowMessageBox(PlayerIndex.One, "Ooops!",
                                          @"The nick-name you've selected has already been taken, please try again with another name!",
                                          new[] { "ok" }, 0,
                                          MessageBoxIcon.Error, null, null);
            else
                Guide.BeginShowMessageBox(PlayerIndex.One, "Ooops!",
                                          @"Sorry, there was an unexpected error while contacting the server. Please try again later!",
                                          new[] { "ok" }, 0,
                                          MessageBoxIcon.Error, null, null);
        }

        private void PridavexSessionController_SessionAuthenticated(object sender, SessionEventArgs e)
        {
            // Both handlers are unhooked here and in the failure handler, so whichever event
            // arrives first detaches the tab from the session controller.
            Game.PridavexSessionController.RequestFailed -= PridavexSessionController_RequestFailed;
            Game.PridavexSessionController.SessionAuthenticated -= PridavexSessionController_SessionAuthenticated;
            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;
            try
            {
                _logon.Text = Tools.GetDrawableString(Game.PridavexClient.Session.User.Login, _logon.Font);
                if (Game.PridavexClient.Session.User.HasValidImage)
                {
                    // The indicator, just hidden, is shown again only while the profile image
                    // downloads.
                    _loadingIndicator.Visible = true;
                    _loadingIndicator.Active = true;

                    HttpWebRequest request =
                        (HttpWebRequest)
                        WebRequest.Create(Game.PridavexClient.Session.User.ImageURL);
                    request.Method = "POST";
                    // The request is passed as the async state so that DownloadImage_Completed can
                    // get it back and call EndGetResponse.
                    request.BeginGetResponse(DownloadImage_Completed, request);
                }

                _profileImage.Visible = true;
                _profileFrame.Visible = true;
                _logon.Visible = true;
                _error.Visible = false;
            }
            catch (Exception)
            {
                // Any exception while filling the profile goes to the failure handler, with null
                // event arguments, which it does not read, and shows the error text.
                PridavexSessionController_RequestFailed(this, null);
            }
        }

        private void DownloadImage_Completed(IAsyncResult result)
        {
            try
            {
                // The indicator is hidden first, so it also disappears when EndGetResponse or
                // decoding throws.
                _loadingIndicator.Visible = false;
                _loadingIndicator.Active = false;

                HttpWebRequest request = (HttpWebRequest)result.AsyncState;
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);

                using (Stream a = response.GetResponseStream())
                {
                    _profileImage.Texture = Texture2D.FromStream(((XGameScreen)Scene).Game.GraphicsDevice, a);
                }
            }
            catch (Exception exc)
            {
                // A failed download is only written to the console in red. The picture keeps its
                // previous texture.
                XConsole.GetConsoleInstance().WriteLine(exc.Message, Color.Red);
            }
        }

        private void PridavexSessionController_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            Game.PridavexSessionController.RequestFailed -= PridavexSessionController_RequestFailed;
            Game.PridavexSessionController.SessionAuthenticated -= PridavexSessionController_SessionAuthenticated;
            // Mirror of the success path: every profile control is hidden and only the error text
            // is shown.
            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;
            _profileImage.Visible = false;
            _profileFrame.Visible = false;
            _logon.Visible = false;
            _error.Visible = true;
        }
    }
}
