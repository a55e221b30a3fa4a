// Plain stand-in for the Pridavex social-service client SDK, with no server: the session
// authenticates the player as a local user, submitted scores are kept for the running program and
// ranked per mode, friends added are kept, and the news feed is empty. Each request completes
// through its event in the game's next frame, on the game's thread.
using System;
using System.Collections.Generic;
using System.Linq;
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
            Session = new Session { User = new User { Login = Environment.UserName, OwnsCurrentSession = true } };
            Users = new List<User> { Session.User };
            Scores = new List<Score>();
            Friends = new List<User>();
        }

        public event EventHandler<UnexpectedExceptionEventArgs> UnexpectedExceptionUnhandled;

        public Version Version { get; private set; }
        public Session Session { get; private set; }

        public bool IsProcessing { get { return Pending > 0; } }

        internal int Pending { get; set; }

        internal List<User> Users { get; private set; }
        internal List<Score> Scores { get; private set; }
        internal List<User> Friends { get; private set; }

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
