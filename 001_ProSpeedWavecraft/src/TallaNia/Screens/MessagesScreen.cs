/*
 * Shows a scrollable list of news items from a news feed controller and opens a detail screen for
 * the one chosen. The constructor builds a fixed pool of hidden list rows inside a scroll panel
 * and subscribes to the controller's load and failure events, which Unload removes again. Each
 * time the screen finishes enabling or uncovering, it asks the controller for news unless a
 * request is already running. On success the rows are filled in order and revealed; on failure a
 * message box appears, and closing it closes the screen.
 */
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using TallaNia.UI.Controls;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using Dalderel.Core;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using System;
using System.Collections.Generic;

namespace TallaNia.Screens
{
  public class MessagesScreen : MenuBaseScreen
  {
    /// <summary>
    /// Sets how many rows are built up front; news items beyond this count are never shown.
    /// </summary>
    public const int ITEMS_PER_PAGE = 20;
    private readonly LoadingIndicator _loadingIndicator;
    private readonly INewsFeedController _newsController;
    private readonly XFrameScrollPanel _scrollPanel;
    private readonly List<ListItem> _listItems = new List<ListItem>();
    private readonly MenuLineItem back;

    private readonly Vector2 _p1 = new Vector2(0, 35);
    private readonly Vector2 _p2 = new Vector2(800, -35);

    public MessagesScreen()
      : base(Strings.MESSAGES, true)
    {
      var poweredBy = new MenuTextureItem(new Vector2(760, 30), new Vector2(0, 0))
      {
        InputActive = false,
        DrawOderIndex = 300
      };
      Add(poweredBy, new XTextureLoadingParameters("UI//pridavex_mini"));

      _newsController = Game.PridavexNewsFeedController;
      _newsController.RequestFailed += _controller_RequestFailed;
      _newsController.NewsLoaded += _controller_NewsLoaded;

      _scrollPanel = new XFrameScrollPanel
      {
        ScrollbarColor = Game.Theme.FordergroundColor * .65f
      };
      _scrollPanel.InputActive = false;
      Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

      // Y position of the first row; each row then advances it by its 50-pixel height.
      float yPos = 153;

      _loadingIndicator = new LoadingIndicator(new Vector2(400, 240));
      Add(_loadingIndicator);

      for (int i = 0; i < ITEMS_PER_PAGE; i++)
      {
        // Vector2.Lerp(_p1, _p2, .5f) is (400, 0), so row i sits at (400, 153 + 50 * i), for
        // example row 2 at (400, 253).
        var item = new ListItem(new Vector2(0, yPos) + Vector2.Lerp(_p1, _p2, .5f), new Vector2(820, 50), 85, 50, 50, _scrollPanel)
        {
          Rotation = Rotation,
          Tag = null,
          DefaultColor = i % 2 == 0 ? Game.Theme.ListItemColor1 : Game.Theme.ListItemColor2,
          Visible = false,
          InputActive = false
        };
        item.OnSelected += item_OnSelected;
        _scrollPanel.Add(item, new ListItemLoadingParameters("ui//listitem", "ui//minifont", "", "", "UI//Message"));
        _listItems.Add(item);
        yPos += 50;
      }

      // After the loop yPos is 153 + 20 * 50 = 1153, and this makes it 1173; the placeholder's
      // height is then 1173 + 63 = 1236, which gives the panel content below the last row.
      yPos += 20;
      _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)yPos + 63)));

      back = new MenuLineItem(Strings.BACK, -4)
      {
        Rotation = Rotation
      };
      back.OnSelected += back_OnSelected;
      Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

      AddMenuLineItem(back);

      OnSceneInitialized += MessageScreen_OnSceneInitialized;
      OnScreenFinishedEnabling += MessageScreen_OnScreenFinishedEnabling;
      OnScreenFinishedUncovering += MessageScreen_OnScreenFinishedUncovering;
    }

    void back_OnSelected(AnimatedTextButton button)
    {
      Close();
    }

    public override void Unload()
    {
      if (_newsController != null)
      {
        _newsController.RequestFailed -= _controller_RequestFailed;
        _newsController.NewsLoaded -= _controller_NewsLoaded;
      }

      base.Unload();
    }

    void MessageScreen_OnScreenFinishedUncovering(XGameScreen screen)
    {
      // Uncovering reuses the enabling handler, so coming back from another screen requests the
      // news again.
      MessageScreen_OnScreenFinishedEnabling(screen);
    }

    void MessageScreen_OnScreenFinishedEnabling(XGameScreen screen)
    {
      // If we didn't start a process before.
      if (!_newsController.IsProcessing)
      {
        // The IsProcessing check keeps a second request from starting while one is still in
        // flight.
        _newsController.LoadNews();
      }
    }

    void _controller_NewsLoaded(object sender, RequestControllerEventArgs<INewsFeedController> e)
    {
      // Input to the scroll panel stays off from the constructor until the first successful load.
      _scrollPanel.InputActive = true;
      _loadingIndicator.Visible = false;
      _loadingIndicator.Active = false;

      for (int i = 0; i < e.Controller.NewsItems.Length; i++)
      {
        var newsItem = e.Controller.NewsItems[i];

        // Feed items with an index past the row pool are skipped.
        if (i < _listItems.Count)
        {
          _listItems[i].LeftText = newsItem.Date.ToLocalTime().ToShortDateString();
          _listItems[i].RightText = newsItem.Title;
          // Tag keeps the feed item so that item_OnSelected can pass it on to NewsScreen.
          _listItems[i].Tag = newsItem;
          // Unread items get the theme's highlight colour and read items are drawn in white.
          _listItems[i].TextColor = newsItem.IsRead ? Color.White : Game.Theme.HighlightColor;
          _listItems[i].Visible = true;
          _listItems[i].InputActive = true;
          _listItems[i].StartAppearAnimation();

        }
      }
    }

    void _controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
    {
      // ErrorMessageCloses runs when the box is dismissed and closes this screen.
      Guide.BeginShowMessageBox(PlayerIndex.One, "Ooops!", "Sorry, there was an unexpected error while contacting the server. Please try again later!", new[]{"ok"}, 0, MessageBoxIcon.Error, ErrorMessageCloses, null);
    }

    private void ErrorMessageCloses(IAsyncResult result)
    {
      Close();
    }

    void item_OnSelected(AnimatedTextureButton item)
    {
      // The row's Tag, cast to NewsFeedItem, is the only parameter given to the NewsScreen
      // instance.
      XLoadingScreen.Load(Game, false, new InstanceParameters
      {
        Type = typeof(NewsScreen),
        Parameters = new object[] { (((ListItem)item).Tag as NewsFeedItem) }
      });
    }

    void MessageScreen_OnSceneInitialized(XScene scene)
    {
      _scrollPanel.ScrollHorizontal = false;

      // Drops every row and the loading indicator from InitialProperties, so whatever the base
      // screen applies from that map no longer covers them.
      foreach (ListItem i in _listItems)
      {
        if (InitialProperties.ContainsKey(i))
        {
          InitialProperties.Remove(i);
        }
      }

      if (InitialProperties.ContainsKey(_loadingIndicator))
      {
        InitialProperties.Remove(_loadingIndicator);
      }
    }
  }
}
