/*
 * Lets the player enter a redeem code and reports whether the store accepted it. Choosing the
 * unlock item opens the system keyboard. A non-null entry is stored, a loading indicator is shown,
 * the item animates away and a timer is started. When the timer ticks, the stored code is checked
 * with the store and a message box reports the result; closing that box closes the screen. Help
 * opens a separate help screen, and back closes this one.
 */
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using TallaNia.UI.Controls;
using Dalderel.Core;
using Dalderel.Events;
using Dalderel.LoadingParameters;
using System;

namespace TallaNia.Screens
{
  public class UnlockScreen : MenuBaseScreen
  {
    private readonly LoadingIndicator _loadingIndicator;
    private readonly XTimer _timer;
    private readonly AnimatedTextButton _unlock;
    /// <summary>
    /// Carries the keyboard entry from UnlockCodeEntered to the timer tick; it starts empty.
    /// </summary>
    private string _lastEnteredCode = "";

    public UnlockScreen()
      : base(Strings.UNLOCK)
    {

      _timer = new XTimer();
      _timer.OnTick += _timer_OnTick;
      // The check of the code runs on the tick after this interval, once UnlockCodeEntered sets
      // the timer active.
      _timer.Interval = 3000;
      Add(_timer);

      _loadingIndicator = new LoadingIndicator(new Vector2(400, 240))
      {
        Visible = false,
        Active = false
      };
      Add(_loadingIndicator);

      _unlock = new MenuItem(Strings.ENTER_REDEEM_CODE, new Vector2(400, 240))
      {
        Rotation = Rotation
      };
      _unlock.OnSelected += _unlock_OnMenuItemSelected;
      Add(_unlock, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));

      var help = new MenuLineItem(Strings.HELP)
      {
        Rotation = Rotation,
        Blink = true,
      };
      help.OnSelected += help_OnSelected;
      Add(help, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
      AddMenuLineItem(help);

      var back = new MenuLineItem(Strings.BACK, -2)
      {
        Rotation = Rotation,
      };
      back.OnSelected += back_OnSelected;
      Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
      AddMenuLineItem(back);

      OnSceneInitialized += UnlockScreen_OnSceneInitialized;
    }

    private void help_OnSelected(AnimatedTextButton button)
    {
      XLoadingScreen.Load(Game, false, new InstanceParameters()
      {
        Type = typeof(RedeemCodeHelpScreen),
        Parameters = new object[0]
      });
    }

    private void back_OnSelected(AnimatedTextButton button)
    {
      Close();
    }

    private void UnlockScreen_OnSceneInitialized(XScene scene)
    {
      // Takes the unlock item and the indicator out of InitialProperties, as MessagesScreen does
      // for its rows.
      InitialProperties.Remove(_unlock);
      InitialProperties.Remove(_loadingIndicator);
    }

    private void _timer_OnTick(XTimer timer)
    {
      var store = Store.GetStore();
      var valid = store.UseUnlockCode(_lastEnteredCode);

      // On success the description is looked up with the upper-cased code as the key, so "abc" is
      // looked up as "ABC".
      var r = valid ?
        "the code has been applied:\n" + Store.GetAllRedeemItems()[_lastEnteredCode.ToUpper()].Description :
        "sorry, but the code you entered seems to be invalid, has already been applied or no internet connection is available!";

      // MessageCloses runs when the box is dismissed and closes the screen.
      Guide.BeginShowMessageBox("unlock code", r, new string[] { "ok" }, 0, MessageBoxIcon.None, MessageCloses, null);
    }

    private void MessageCloses(IAsyncResult result)
    {
      Close();
    }

    void _unlock_OnMenuItemSelected(AnimatedTextButton text)
    {
      Guide.BeginShowKeyboardInput(PlayerIndex.One, "redeem code",
        "please enter the secrect unlock code you wish to apply", "", UnlockCodeEntered, null);
    }

    void UnlockCodeEntered(IAsyncResult result)
    {
      // EndShowKeyboardInput returns null when the player cancels the keyboard, so the null check
      // below leaves the screen unchanged in that case.
      if (result.IsCompleted)
      {
        _lastEnteredCode = Guide.EndShowKeyboardInput(result);

        if (_lastEnteredCode != null)
        {
          // Show Wait indicator
          _loadingIndicator.Visible = true;
          _loadingIndicator.Active = true;

          // Hide the enter unlock button
          _unlock.StartDisappearAnimation();

          // start timer to show message
          _timer.Active = true;
        }

      }
    }

  }
}
