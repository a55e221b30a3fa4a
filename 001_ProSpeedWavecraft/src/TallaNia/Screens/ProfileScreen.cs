/*
 * Builds a profile screen from a three-page tabbed panel and three text buttons that switch
 * between the pages. A tap on a button asks the panel's page-flip tracker to flip to a fixed page
 * and recolours the buttons at once. The tracker's events then recolour them again: the start of a
 * flip dims all three, and the end of a flip marks only the button for the page reached. The
 * colour handlers and the tap handlers share one mapping: page 0 is messages, 1 is friends and 2
 * is profile.
 */
using Microsoft.Xna.Framework;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using TallaNia.UI.Container;
using TallaNia.UI.Controls;

namespace TallaNia.Screens
{
    [RequireScreenCancellation]
    public class ProfileScreen : MenuBaseScreen
    {
        readonly AnimatedTextButton _friends;
        readonly AnimatedTextButton _messages;
        readonly AnimatedTextButton _profile;
        readonly XFrameTabbedPanel _tabbedPanel;

        public ProfileScreen(XContentManager contentManager)
            : base(Strings.PROFILE, true)
        {
            _tabbedPanel = new XFrameTabbedPanel(2);

            // Each tab is built at 800 by 480, so all three pages have the same size.
            ProfileTab profileTab = new ProfileTab(800, 480);
            _tabbedPanel.Add(profileTab);
            FriendsTab friendsTab = new FriendsTab(800, 480);
            _tabbedPanel.Add(friendsTab);
            MessagesTab messagesTab = new MessagesTab(800, 480);
            _tabbedPanel.Add(messagesTab);

            Add(_tabbedPanel);

            // The three buttons share one setup: they copy the screen's Rotation, use
            // half-transparent white as their colour and are loaded with the small font.
            // FromNonPremultiplied(255, 255, 255, 128) scales RGB by alpha, giving about (128,
            // 128, 128, 128).
            _friends = new AnimatedTextButton(Strings.FRIENDS, -3f)
                           {
                               Rotation = Rotation,
                               Color = Color.FromNonPremultiplied(255, 255, 255, 128),
                               DrawOderIndex = 1000
                           };
            _friends.OnTapped += friends_OnTapped;

            Add(_friends, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            // Each button is registered with AddMenuLineItem right after it is added, in the order
            // friends, messages, profile.
            AddMenuLineItem(_friends);

            _messages = new AnimatedTextButton(Strings.MESSAGES, -2f)
                            {
                                Rotation = Rotation,
                                Color = Color.FromNonPremultiplied(255, 255, 255, 128),
                                DrawOderIndex = 1000
                            };
            _messages.OnTapped += messages_OnTapped;

            Add(_messages, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_messages);

            _profile = new AnimatedTextButton(Strings.PROFILE, -1f)
                           {
                               Rotation = Rotation,
                               Color = Color.FromNonPremultiplied(255, 255, 255, 128),
                               DrawOderIndex = 1000
                           };
            _profile.OnTapped += profile_OnTapped;

            Add(_profile, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_profile);

            // Both tracker events are needed: the start handler clears every marking and the end
            // handler sets the new one. Without the end handler, every button would stay dimmed
            // after a swipe.
            _tabbedPanel.Tracker.OnFlipEnded += Tracker_OnFlipEnded;
            _tabbedPanel.Tracker.OnFlipStarted += Tracker_OnFlipStarted;
        }

        /// <summary>
        /// Uses alpha 104, so all buttons look dimmer than the 128 set at construction while a flip
        /// is running.
        /// </summary>
        void Tracker_OnFlipStarted(PageFlipTracker tracker)
        {
            _profile.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 104);
            _messages.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 104);
            _friends.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 104);
        }

        /// <summary>
        /// Only the button for the page reached is set to grey at alpha 201. The other two keep the
        /// alpha 104 from the flip-start handler. If CurrentPage is outside 0 to 2, no button is
        /// marked.
        /// </summary>
        void Tracker_OnFlipEnded(PageFlipTracker tracker)
        {
            switch (tracker.CurrentPage)
            {
                case 0:
                    _messages.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
                    break;

                case 1:
                    _friends.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
                    break;

                case 2:
                    _profile.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
                    break;
            }
        }

        /// <summary>
        /// Flips to page 1 and marks the friends button at once, so the selection shows before any
        /// flip event arrives. The other two go back to the construction colour.
        /// </summary>
        void friends_OnTapped(IXFrameInteractiveControl sender)
        {
            _tabbedPanel.Tracker.FlipToPage(1);

            _profile.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 128);
            _messages.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 128);
            _friends.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
        }

        /// <summary>
        /// Same pattern as the friends handler, but for page 0, which this screen treats as the
        /// messages page.
        /// </summary>
        void messages_OnTapped(IXFrameInteractiveControl sender)
        {
            _tabbedPanel.Tracker.FlipToPage(0);

            _profile.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 128);
            _messages.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
            _friends.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 128);
        }

        /// <summary>
        /// Same pattern again, for page 2, the profile page.
        /// </summary>
        private void profile_OnTapped(IXFrameInteractiveControl sender)
        {
            _tabbedPanel.Tracker.FlipToPage(2);

            _profile.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
            _messages.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 128);
            _friends.DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 128);
        }
    }
}
