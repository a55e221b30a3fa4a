using System;
using System.IO;
using System.Linq;
using Pridavex.CoreSocial.API.Model;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.UI.Controls;
using TallaNia.Screens;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>The jobs that reach the social service: leaderboards, players, friends, messages.</summary>
    [Collection("game")]
    public class SocialJobTests
    {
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
            var row = _host.Do(() => GameHost.Controls(board).OfType<ListItem>().First(item => item.Visible && item.LeftText.StartsWith("#1 ")));
            Assert.Contains(login.ToUpper().Substring(0, 1), _host.Do(() => row.LeftText.ToUpper()));

            _host.TapControl(row);
            var player = _host.WaitForScreen<PlayerScreen>();
            _host.WaitForText(text => text == "friends: 0");

            // The local player has no friends yet: the friends list says so and closes.
            var console = new StringWriter();
            Console.SetOut(console);
            Console.SetIn(new StringReader("0\n"));
            _host.TapText("friends: 0");
            _host.WaitFor(() => console.ToString().Contains("No entries"));
            _host.WaitFor(() => _host.Game.GetScreens().Last() == player);
        }

        [Fact]
        public void EmptyNewsFeedOpensTheMessagesScreen()
        {
            _host.Home();
            _host.TapText("EXTRAS");
            _host.Tap(Microsoft.Xna.Framework.Vector2.Lerp(new Microsoft.Xna.Framework.Vector2(0, 275), new Microsoft.Xna.Framework.Vector2(800, 205), 1 / 6f) + new Microsoft.Xna.Framework.Vector2(5, 60));
            _host.WaitForScreen<MessagesScreen>();
        }
    }
}
