/*
 * End-to-end tests of the social screens against the client object held by the game: leaderboards,
 * player pages, friends, news messages and login changes. Test data is added to or removed from
 * the client's private lists through ServiceList, inside _host.Do, and tests that add entries take
 * them out again in finally blocks so later tests see the same service state. The screens are then
 * opened by taps and watched until the expected rows, texts, console lines or screen changes
 * appear; Console input is replaced beforehand wherever the flow reads from Console.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalderel.XFrame.Core;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.UI.Controls;
using TallaNia.Screens;
using TallaNia.UI.Controls;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>The jobs that reach the social service: leaderboards, players, friends, messages.</summary>
    [Collection("game")]
    public class SocialJobTests
    {
        /// <summary>
        /// The host is shared with the other game tests, so what these tests leave in the client's
        /// lists carries over.
        /// </summary>
        private readonly GameHost _host = GameHost.Instance;

        [Fact]
        public void LeaderboardShowsTheRankedScoreAndOpensThePlayerAndTheirFriends()
        {
            _host.Home();
            _host.TapText("LEADERBOARDS");
            _host.WaitForScreen<LeaderboardOptionsScreen>();
            _host.TapText("VIEW");
            var board = _host.WaitForScreen<LeaderboardScreen>();

            var login = _host.Do(() => ProSpeed_Wavecraft.Game.PridavexClient.Session.User.Login);
            ListItem row = null;
            // The row is assigned inside the wait condition, so once the wait ends it holds the
            // visible rank-1 row.
            _host.WaitFor(() => (row = GameHost.Controls(board).OfType<ListItem>().FirstOrDefault(item => item.Visible && item.LeftText.StartsWith("#1 "))) != null);
            // The rank-1 row must contain the first letter of the local login, compared in upper
            // case.
            Assert.Contains(login.ToUpper().Substring(0, 1), _host.Do(() => row.LeftText.ToUpper()));

            _host.Wait(1);
            _host.TapControl(row);
            var player = _host.WaitForScreen<PlayerScreen>();
            _host.WaitForText(text => text == "friends: 0");
            _host.Wait(1);

            // The local player has no friends yet: the friends list says so and closes.
            var console = new StringWriter();
            Console.SetOut(console);
            // The friends list reads one line from Console; "0" is supplied before the tap.
            Console.SetIn(new StringReader("0\n"));
            _host.TapText("friends: 0");
            // An empty list writes "No entries" and then returns to the player screen it was
            // opened from.
            _host.WaitFor(() => console.ToString().Contains("No entries"));
            _host.WaitFor(() => _host.Game.GetScreens().Last() == player);
        }

        [Fact]
        public void LeaderboardShowsTwentyRowsAPageAndTurnsThePages()
        {
            // 25 slower players on the overall list: the local player's 2-hour start score and 25 more make two pages.
            var users = ServiceList<User>("Users");
            var scores = ServiceList<Score>("Scores");
            _host.Do(() =>
            {
                // If "Rider 1" is already there from an earlier run the loop starts at 26 and adds
                // nothing, so the list never grows past 25 riders.
                for (int i = users.Any(user => user.Login == "Rider 1") ? 26 : 1; i <= 25; i++)
                {
                    var rider = new User { Login = "Rider " + i };
                    users.Add(rider);
                    // Times of 3 hours plus i seconds keep the riders in order behind the local
                    // player: rider i ranks #i+1, so ranks run #1 to #26.
                    scores.Add(new Score { User = rider, Mode = 0, ResultAsTimeSpan = TimeSpan.FromHours(3) + TimeSpan.FromSeconds(i), Date = DateTime.UtcNow });
                }
            });

            _host.Home();
            _host.TapText("LEADERBOARDS");
            _host.WaitForScreen<LeaderboardOptionsScreen>();
            _host.TapText("VIEW");
            var board = _host.WaitForScreen<LeaderboardScreen>();
            Func<string, bool> shows = rank => GameHost.Controls(board).OfType<ListItem>().Any(item => item.Visible && item.LeftText.StartsWith(rank));
            // The first page shows ranks #1 to #20 and nothing from #21 on.
            _host.WaitFor(() => shows("#20 "));
            Assert.False(_host.Do(() => shows("#21 ")));

            _host.Wait(1);
            _host.TapText("NEXT");
            // NEXT shows the second page, which holds #26, and drops #1; PREVIOUS goes back to the
            // page with #1 and without #21.
            _host.WaitFor(() => shows("#26 ") && !shows("#1 "));
            _host.Wait(1);
            _host.TapText("PREVIOUS");
            _host.WaitFor(() => shows("#1 ") && !shows("#21 "));
        }

        [Fact]
        public void MessagesListTheNewsAndAnOpenedItemIsRead()
        {
            var item = new NewsFeedItem { Title = "Harbour race", Description = "A new race.", Date = DateTime.UtcNow };
            var news = ServiceList<NewsFeedItem>("News");
            _host.Do(() => news.Add(item));
            try
            {
                _host.Home();
                _host.TapText("EXTRAS");
                // The same point Tile(5) gives in the menu tests: t = 1/6 and the lower row's
                // offset, about (138.3, 323.3), the messages tile.
                _host.Tap(Microsoft.Xna.Framework.Vector2.Lerp(new Microsoft.Xna.Framework.Vector2(0, 275), new Microsoft.Xna.Framework.Vector2(800, 205), 1 / 6f) + new Microsoft.Xna.Framework.Vector2(5, 60));
                var messages = _host.WaitForScreen<MessagesScreen>();
                ListItem row = null;
                _host.WaitFor(() => (row = GameHost.Controls(messages).OfType<ListItem>().FirstOrDefault(each => each.Visible && each.RightText == "Harbour race")) != null);
                _host.Wait(1);
                _host.TapControl(row);
                _host.WaitForScreen<NewsScreen>();
                // Opening the row marks the item as read on the object that was added.
                Assert.True(item.IsRead);
            }
            finally
            {
                // The news item is removed even if the test fails, so other tests do not see it.
                _host.Do(() => news.Remove(item));
            }
        }

        [Fact]
        public void AnotherPlayerIsAddedAsFriendAndRemoved()
        {
            var client = ProSpeed_Wavecraft.Game.PridavexClient;
            var rival = new User { Login = "Harbour Pilot" };
            var users = ServiceList<User>("Users");
            var scores = ServiceList<Score>("Scores");
            _host.Do(() =>
            {
                users.Add(rival);
                // A one-minute score puts the rival ahead of slower scores, so the rival's row is
                // on the first leaderboard page without paging.
                scores.Add(new Score { User = rival, Mode = 0, ResultAsTimeSpan = TimeSpan.FromMinutes(1), Date = DateTime.UtcNow });
            });
            try
            {
                Action openRival = () =>
                {
                    _host.Home();
                    _host.TapText("LEADERBOARDS");
                    _host.WaitForScreen<LeaderboardOptionsScreen>();
                    _host.TapText("VIEW");
                    var board = _host.WaitForScreen<LeaderboardScreen>();
                    ListItem row = null;
                    // Rows are matched by Tag against the rival object, not by text.
                    _host.WaitFor(() => (row = GameHost.Controls(board).OfType<ListItem>().FirstOrDefault(item => item.Visible && item.Tag == rival)) != null);
                    _host.Wait(1);
                    _host.TapControl(row);
                    _host.WaitForScreen<PlayerScreen>();
                    // The friendship button slides in once the friends are loaded.
                    _host.WaitForText(text => text == "    ADD" || text == "REMOVE");
                    _host.Wait(1);
                };
                openRival();
                // The button's text is matched exactly, leading spaces included.
                _host.TapText("    ADD");
                Assert.Contains(rival, _host.Do(() => ServiceList<User>("Friends").ToList()));

                openRival();
                _host.TapText("REMOVE");
                Assert.DoesNotContain(rival, _host.Do(() => ServiceList<User>("Friends").ToList()));
            }
            finally
            {
                _host.Do(() =>
                {
                    scores.RemoveAll(score => score.User == rival);
                    users.Remove(rival);
                    var friends = ServiceList<User>("Friends");
                    friends.Remove(rival);
                    // The friends counter is reset to the list's count so later player pages show
                    // the friend count the list holds.
                    client.Session.User.Counters.Friends = friends.Count;
                });
            }
        }

        [Fact]
        public void TheTrackPreviewOpensThatTracksLeaderboardAndAnEmptyOneCloses()
        {
            _host.Home();
            _host.TapText("PLAY");
            var tracks = _host.WaitForScreen<TrackScreen>();
            // Takes the first track tab whose preview is visible and has its centre inside the 800
            // × 480 screen, so the preview can be tapped.
            var tab = _host.Do(() => GameHost.Controls(tracks).OfType<TrackTab>()
                .First(each => GetPreview(each).Visible && new Microsoft.Xna.Framework.Rectangle(0, 0, 800, 480).Contains(GetPreview(each).BoundingBox.Center)));
            // Nobody has a score on this track's leaderboard.
            var mode = _host.Do(() => tab.TrackData.GetMode());
            var scores = ServiceList<Score>("Scores");
            // Removing every score of this track's mode leaves its leaderboard empty.
            _host.Do(() => scores.RemoveAll(score => score.Mode == mode));

            var console = new StringWriter();
            Console.SetOut(console);
            Console.SetIn(new StringReader("0\n"));
            _host.TapControl(_host.Do(() => GetPreview(tab)));
            // The leaderboard opened is matched on its private _mode field, so the test knows it
            // is this track's board.
            _host.WaitFor(() => _host.Game.GetScreens().OfType<LeaderboardScreen>().Any(board => (int)typeof(LeaderboardScreen).GetField("_mode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board) == mode));
            _host.WaitFor(() => console.ToString().Contains("No entries"));
            _host.WaitFor(() => _host.Game.GetScreens().Last() == tracks);
        }

        /// <summary>The social stand-in's own list of the service's users or scores.</summary>
        private static List<T> ServiceList<T>(string name)
        {
            // Reads a private property of the game's client and casts it to List<T>; the tests use
            // it for Users, Scores, News and Friends and change the list in place.
            return (List<T>)typeof(PridavexClient).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ProSpeed_Wavecraft.Game.PridavexClient);
        }

        private static IXFrameControl GetPreview(TrackTab tab)
        {
            // Reads the tab's private _preview field, the control a tap on the track preview hits.
            return (IXFrameControl)typeof(TrackTab).GetField("_preview", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab);
        }

        [Fact]
        public void OwnLoginIsChangedOnTheKeyboardAndALoginThatIsTakenIsRefused()
        {
            var client = ProSpeed_Wavecraft.Game.PridavexClient;
            // Another player of the service goes by "Rival".
            var users = ServiceList<User>("Users");
            // The login is added only if missing, so reruns in the same process leave one "Rival".
            _host.Do(() => { if (!users.Any(user => user.Login == "Rival")) users.Add(new User { Login = "Rival" }); });

            _host.Home();
            var login = _host.Do(() => client.Session.User.Login);
            _host.TapText(login);
            _host.WaitForScreen<PlayerScreen>();
            var console = new StringWriter();
            Console.SetOut(console);
            // The login change reads the new name from Console, so the input is set before the
            // name is tapped.
            Console.SetIn(new StringReader("Wave Rider\n"));
            _host.WaitForText(text => text == login);
            _host.Wait(1);
            _host.TapText(login);
            // The change is asynchronous; the second argument gives the wait a limit of 10.
            _host.WaitFor(() => client.Session.User.Login == "Wave Rider", 10);

            // The second line answers what the flow reads from Console after the refusal.
            Console.SetIn(new StringReader("Rival\n0\n"));
            _host.TapText("Wave Rider");
            _host.WaitFor(() => console.ToString().Contains("The profile name could not be changed"));
            // A refused name leaves the login as it was.
            Assert.Equal("Wave Rider", _host.Do(() => client.Session.User.Login));
        }
    }
}
