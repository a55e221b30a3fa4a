// Plain stand-in for the Pridavex social-service client SDK, with no server: the session
// authenticates the player as a local user. The service's data (other users, scores, the player's
// friends, news items) is read from the XML file that PRIDAVEX_DATA names, and what the game
// changes is written back to it, as a server keeps it; without the variable the player is alone
// and the data lasts for the running program. Each request completes through its event on the
// game's thread, a second of game time later, as an answer over the network would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Pridavex.CoreSocial.API.Model;

namespace Pridavex.CoreSocial.API
{
    public interface IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IRequestController>> RequestFailed;
        bool IsProcessing { get; }
        RequestError Error { get; }
        void Cancel();
    }

    public interface ISessionController : IRequestController
    {
        event EventHandler<SessionEventArgs> SessionAuthenticated;
        void Authenticate();
    }

    public interface INewsFeedController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<INewsFeedController>> NewsLoaded;
        NewsFeedItem[] NewsItems { get; }
        void LoadNews();
        void MarkAsRead(NewsFeedItem item);
    }

    public interface IRankingController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IRankingController>> RankingLoaded;
        ScoreSearchList GlobalSearchList { get; }
        ulong? Rank { get; }
        void LoadRanking(ScoreSearchList list, int mode);
    }

    public interface IScoreController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IScoreController>> ScoreSubmitted;
        Score CreateScore(TimeSpan result, int mode);
        void Submit(Score score);
    }

    public interface IScoresController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IScoresController>> ScoresLoaded;
        ScoreSearchList GlobalSearchList { get; }
        Score[] Scores { get; }
        bool HasNextRange { get; }
        bool HasPreviousRange { get; }
        ScoreSearchList CreateScoreSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope,
                                              ScoreSearchListSocialScope socialScope);
        void LoadScores(ScoreSearchList list, Range range);
        void LoadScores(ScoreSearchList list, Range range, int mode);
        void LoadScores(ScoreSearchList list, User user, int count);
        void LoadScores(ScoreSearchList list, User user, int count, int mode);
        void LoadNextRange();
        void LoadPreviousRange();
    }

    public interface IUserController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IUserController>> FriendsLoaded;
        User[] Friends { get; }
        void LoadFriends();
        void AddFriend(User user);
        void RemoveFriend(User user);
        void Update(string login, string email);
        void UpdateProfileImage(Texture2D image);
    }

    public interface IUsersController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IUsersController>> UsersLoaded;
        User[] Users { get; }
        void LoadUser(string login);
    }

    public interface IGamesController : IRequestController
    {
        event EventHandler<RequestControllerEventArgs<IGamesController>> GamesLoaded;
        GameEntry[] Games { get; }
        void LoadGames(Range range, GamesList list, User user);
    }

    public class Session
    {
        public event EventHandler<SessionEventArgs> Authenticated;

        public bool IsAuthenticated { get; private set; }
        public User User { get; internal set; }

        internal void Authenticate()
        {
            IsAuthenticated = true;
            if (Authenticated != null) Authenticated(this, new SessionEventArgs());
        }
    }

    public class PridavexClient
    {
        public PridavexClient(Version appVersion, string gameId, string gameSecret, string region)
        {
            Version = typeof(PridavexClient).Assembly.GetName().Version;
            Users = new List<User>();
            Scores = new List<Score>();
            Friends = new List<User>();
            News = new List<NewsFeedItem>();
            DataPath = Environment.GetEnvironmentVariable("PRIDAVEX_DATA");
            var player = string.IsNullOrEmpty(DataPath) || !File.Exists(DataPath) ? null : Load(XDocument.Load(DataPath).Root);
            if (player == null)
            {
                player = new User { Login = Environment.UserName };
                Users.Add(player);
            }
            player.OwnsCurrentSession = true;
            player.Counters.Friends = Friends.Count;
            Session = new Session { User = player };
        }

        public event EventHandler<UnexpectedExceptionEventArgs> UnexpectedExceptionUnhandled;

        public Version Version { get; private set; }
        public Session Session { get; private set; }

        public bool IsProcessing { get { return Pending > 0; } }

        internal int Pending { get; set; }

        internal List<User> Users { get; private set; }
        internal List<Score> Scores { get; private set; }
        internal List<User> Friends { get; private set; }
        internal List<NewsFeedItem> News { get; private set; }

        /// <summary>The service's data file, or null or empty when the service keeps its data in memory.</summary>
        internal string DataPath { get; private set; }

        /// <summary>
        /// Reads the users, their scores, the player's friends and the news items; returns the player:
        /// the user of this OS account, else the user whose login is the OS user name.
        /// </summary>
        private User Load(XElement data)
        {
            User player = null;
            foreach (var element in data.Elements("User"))
            {
                var user = new User { Login = (string)element.Attribute("Login"), Nationality = (string)element.Attribute("Nationality"),
                                      ImageURL = (string)element.Attribute("ImageURL") };
                Users.Add(user);
                if ((bool?)element.Attribute("Friend") == true) Friends.Add(user);
                if ((string)element.Attribute("Account") == Environment.UserName) player = user;
            }
            player = player ?? Users.FirstOrDefault(user => user.Login == Environment.UserName);
            foreach (var element in data.Elements("Score"))
            {
                var user = Users.FirstOrDefault(each => each.Login == (string)element.Attribute("User"));
                if (user != null)
                    Scores.Add(new Score { User = user, Mode = (int)element.Attribute("Mode"), ResultAsTimeSpan = (TimeSpan)element.Attribute("Time"),
                                           Date = (DateTime)element.Attribute("Date") });
            }
            foreach (var element in data.Elements("News"))
                News.Add(new NewsFeedItem { Title = (string)element.Attribute("Title"), Description = (string)element.Attribute("Description"),
                                            Date = (DateTime)element.Attribute("Date"), LinkURL = (string)element.Attribute("Link"),
                                            IsRead = (bool?)element.Attribute("Read") == true });
            Friends.Remove(player);
            return player;
        }

        /// <summary>
        /// Writes the service's data back to its file, if it has one.
        /// </summary>
        internal void Save()
        {
            if (string.IsNullOrEmpty(DataPath))
                return;
            var data = new XElement("PridavexData",
                Users.Select(user => new XElement("User", new XAttribute("Login", user.Login ?? ""),
                    user.Nationality == null ? null : new XAttribute("Nationality", user.Nationality),
                    user.ImageURL == null ? null : new XAttribute("ImageURL", user.ImageURL),
                    Friends.Contains(user) ? new XAttribute("Friend", true) : null,
                    user == Session.User ? new XAttribute("Account", Environment.UserName) : null)),
                Scores.Select(score => new XElement("Score", new XAttribute("User", score.User.Login ?? ""), new XAttribute("Mode", score.Mode),
                    new XAttribute("Time", score.ResultAsTimeSpan), new XAttribute("Date", score.Date))),
                News.Select(item => new XElement("News", new XAttribute("Title", item.Title ?? ""), new XAttribute("Description", item.Description ?? ""),
                    new XAttribute("Date", item.Date), item.LinkURL == null ? null : new XAttribute("Link", item.LinkURL),
                    new XAttribute("Read", item.IsRead))));
            data.Save(DataPath);
        }

        public ISessionController CreateSessionController() { return new Controllers.SessionController(this); }
        public INewsFeedController CreateNewsFeedController() { return new Controllers.NewsFeedController(this); }
        public IRankingController CreateRankingController() { return new Controllers.RankingController(this); }
        public IScoreController CreateScoreController() { return new Controllers.ScoreController(this); }
        public IScoresController CreateScoresController() { return new Controllers.ScoresController(this); }
        public IUserController CreateUserController() { return new Controllers.UserController(this); }
        public IUsersController CreateUsersController() { return new Controllers.UsersController(this); }
        public IGamesController CreateGamesController() { return new Controllers.GamesController(this); }

        /// <summary>
        /// The best score of each user in the mode, best first, ranked from 1, filtered as the list says.
        /// </summary>
        internal List<Score> Ranked(ScoreSearchList list, int mode)
        {
            var since = DateTime.MinValue;
            switch (list.TimeScope)
            {
                case ScoreSearchListTimeScope.GlobalLast30Days: since = DateTime.UtcNow.AddDays(-30); break;
                case ScoreSearchListTimeScope.GlobalLast7Days: since = DateTime.UtcNow.AddDays(-7); break;
                case ScoreSearchListTimeScope.GlobalLast24Hours: since = DateTime.UtcNow.AddHours(-24); break;
            }
            var me = Session.User;
            var best = Scores.Where(s => s.Mode == mode && s.Date >= since)
                .Where(s => list.CountryScope == ScoreSearchListCountryScope.Worldwide || s.User.Nationality == me.Nationality)
                .Where(s => list.SocialScope == ScoreSearchListSocialScope.Overall || s.User == me || Friends.Contains(s.User))
                .GroupBy(s => s.User)
                .Select(g => g.OrderBy(s => s.ResultAsTimeSpan).First())
                .OrderBy(s => s.ResultAsTimeSpan)
                .ToList();
            ulong rank = 0;
            return best.Select(s => new Score { User = s.User, Mode = s.Mode, ResultAsTimeSpan = s.ResultAsTimeSpan, Date = s.Date, Rank = ++rank }).ToList();
        }
    }
}
