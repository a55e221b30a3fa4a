// Plain stand-in for the request controllers of the Pridavex social-service client SDK: each
// request is answered from the client's data and completes through its event on the game's thread,
// a second of game time later (longer than a screen's transition: screens start requests in their
// constructors and show the answer once they are up); what changes the data is written back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Pridavex.CoreSocial.API.Model;

namespace Pridavex.CoreSocial.API.Controllers
{
    internal abstract class RequestController : IRequestController
    {
        protected RequestController(PridavexClient client)
        {
            Client = client;
        }

        public event EventHandler<RequestControllerEventArgs<IRequestController>> RequestFailed;

        protected PridavexClient Client { get; private set; }
        public bool IsProcessing { get; private set; }
        public RequestError Error { get; private set; }

        public void Cancel()
        {
            IsProcessing = false;
        }

        /// <summary>
        /// Answers a request after the latency, in game time: the work gives the error, or null, and then
        /// the request's event is raised, or RequestFailed with the error. A cancelled request
        /// raises nothing.
        /// </summary>
        protected void Request<T>(Func<RequestError> work, Func<EventHandler<RequestControllerEventArgs<T>>> completed, T controller)
        {
            IsProcessing = true;
            Client.Pending++;
            Stubs.PhoneHost.Answer(() =>
            {
                Client.Pending--;
                if (!IsProcessing)
                    return;
                IsProcessing = false;
                Error = work();
                if (Error != null)
                {
                    if (RequestFailed != null) RequestFailed(this, new RequestControllerEventArgs<IRequestController>(this, Error));
                }
                else if (completed() != null)
                {
                    completed()(this, new RequestControllerEventArgs<T>(controller, null));
                }
            }, Latency);
        }

        private static readonly TimeSpan Latency = TimeSpan.FromSeconds(1);
    }

    internal class SessionController : RequestController, ISessionController
    {
        public SessionController(PridavexClient client) : base(client) { }

        public event EventHandler<SessionEventArgs> SessionAuthenticated;

        public void Authenticate()
        {
            Request<ISessionController>(() =>
            {
                Client.Session.Authenticate();
                if (SessionAuthenticated != null) SessionAuthenticated(this, new SessionEventArgs());
                return null;
            }, () => null, this);
        }
    }

    internal class NewsFeedController : RequestController, INewsFeedController
    {
        public NewsFeedController(PridavexClient client) : base(client)
        {
            NewsItems = new NewsFeedItem[0];
        }

        public event EventHandler<RequestControllerEventArgs<INewsFeedController>> NewsLoaded;

        public NewsFeedItem[] NewsItems { get; private set; }

        public void LoadNews()
        {
            Request(() =>
            {
                NewsItems = Client.News.ToArray();
                return null;
            }, () => NewsLoaded, (INewsFeedController)this);
        }

        public void MarkAsRead(NewsFeedItem item)
        {
            item.IsRead = true;
            Client.Save();
        }
    }

    internal class RankingController : RequestController, IRankingController
    {
        public RankingController(PridavexClient client) : base(client)
        {
            GlobalSearchList = new ScoreSearchList(ScoreSearchListTimeScope.GlobalAllTimes, ScoreSearchListCountryScope.Worldwide,
                                                   ScoreSearchListSocialScope.Overall);
        }

        public event EventHandler<RequestControllerEventArgs<IRankingController>> RankingLoaded;

        public ScoreSearchList GlobalSearchList { get; private set; }
        public ulong? Rank { get; private set; }

        public void LoadRanking(ScoreSearchList list, int mode)
        {
            Request(() =>
            {
                var mine = Client.Ranked(list, mode).FirstOrDefault(s => s.User == Client.Session.User);
                Rank = mine == null ? (ulong?)null : mine.Rank;
                return null;
            }, () => RankingLoaded, (IRankingController)this);
        }
    }

    internal class ScoreController : RequestController, IScoreController
    {
        public ScoreController(PridavexClient client) : base(client) { }

        public event EventHandler<RequestControllerEventArgs<IScoreController>> ScoreSubmitted;

        public Score CreateScore(TimeSpan result, int mode)
        {
            return new Score { User = Client.Session.User, ResultAsTimeSpan = result, Mode = mode };
        }

        public void Submit(Score score)
        {
            Request(() =>
            {
                score.Date = DateTime.UtcNow;
                Client.Scores.Add(score);
                Client.Save();
                return null;
            }, () => ScoreSubmitted, (IScoreController)this);
        }
    }

    internal class ScoresController : RequestController, IScoresController
    {
        private ScoreSearchList _list;
        private int _mode;
        private int _offset;
        private int _count;
        private int _total;

        public ScoresController(PridavexClient client) : base(client)
        {
            GlobalSearchList = CreateScoreSearchList(ScoreSearchListTimeScope.GlobalAllTimes, ScoreSearchListCountryScope.Worldwide,
                                                     ScoreSearchListSocialScope.Overall);
            Scores = new Score[0];
        }

        public event EventHandler<RequestControllerEventArgs<IScoresController>> ScoresLoaded;

        public ScoreSearchList GlobalSearchList { get; private set; }
        public Score[] Scores { get; private set; }
        public bool HasNextRange { get { return _offset + _count < _total; } }
        public bool HasPreviousRange { get { return _offset > 0; } }

        public ScoreSearchList CreateScoreSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope,
                                                     ScoreSearchListSocialScope socialScope)
        {
            return new ScoreSearchList(timeScope, countryScope, socialScope);
        }

        public void LoadScores(ScoreSearchList list, Range range)
        {
            LoadScores(list, range, 0);
        }

        /// <summary>
        /// The range is read as (offset, count).
        /// </summary>
        public void LoadScores(ScoreSearchList list, Range range, int mode)
        {
            Load(list, mode, range.Start.Value, range.End.Value);
        }

        public void LoadScores(ScoreSearchList list, User user, int count)
        {
            LoadScores(list, user, count, 0);
        }

        /// <summary>
        /// Loads the page of the given size around the user's own rank.
        /// </summary>
        public void LoadScores(ScoreSearchList list, User user, int count, int mode)
        {
            var index = Client.Ranked(list, mode).FindIndex(s => s.User == user);
            Load(list, mode, Math.Max(0, index - count / 2), index < 0 ? 0 : count);
        }

        public void LoadNextRange()
        {
            Load(_list, _mode, _offset + _count, _count);
        }

        public void LoadPreviousRange()
        {
            Load(_list, _mode, Math.Max(0, _offset - _count), _count);
        }

        private void Load(ScoreSearchList list, int mode, int offset, int count)
        {
            Request(() =>
            {
                var ranked = Client.Ranked(list, mode);
                _list = list;
                _mode = mode;
                _offset = offset;
                _count = count;
                _total = ranked.Count;
                Scores = ranked.Skip(offset).Take(count).ToArray();
                return null;
            }, () => ScoresLoaded, (IScoresController)this);
        }
    }

    internal class UserController : RequestController, IUserController
    {
        public UserController(PridavexClient client) : base(client)
        {
            Friends = new User[0];
        }

        public event EventHandler<RequestControllerEventArgs<IUserController>> FriendsLoaded;

        public User[] Friends { get; private set; }

        public void LoadFriends()
        {
            Request(() =>
            {
                Friends = Client.Friends.ToArray();
                return null;
            }, () => FriendsLoaded, (IUserController)this);
        }

        public void AddFriend(User user)
        {
            if (!Client.Friends.Contains(user) && user != Client.Session.User) Client.Friends.Add(user);
            Client.Session.User.Counters.Friends = Client.Friends.Count;
            Client.Save();
        }

        public void RemoveFriend(User user)
        {
            Client.Friends.Remove(user);
            Client.Session.User.Counters.Friends = Client.Friends.Count;
            Client.Save();
        }

        /// <summary>
        /// Renames the player; an empty login (error detail 3) and a login that another user has
        /// (error detail 4) are refused.
        /// </summary>
        public void Update(string login, string email)
        {
            Request<IUserController>(() =>
            {
                if (string.IsNullOrWhiteSpace(login))
                    return new RequestError(3, "the nickname is empty");
                if (Client.Users.Any(u => u != Client.Session.User && u.Login == login))
                    return new RequestError(4, "the nickname is taken");
                Client.Session.User.Login = login;
                Client.Session.User.Email = email;
                Client.Save();
                return null;
            }, () => null, this);
        }

        /// <summary>
        /// Keeps the picture as a PNG beside the data file (in the temp folder without one) and gives
        /// the player its file address.
        /// </summary>
        public void UpdateProfileImage(Texture2D image)
        {
            Request<IUserController>(() =>
            {
                var folder = string.IsNullOrEmpty(Client.DataPath) ? Path.GetTempPath() : Path.GetDirectoryName(Path.GetFullPath(Client.DataPath));
                var file = Path.Combine(folder, "avatar_" + Environment.UserName + ".png");
                using (var stream = File.Create(file))
                    image.SaveAsPng(stream, image.Width, image.Height);
                Client.Session.User.ImageURL = new Uri(file).AbsoluteUri;
                Client.Save();
                return null;
            }, () => null, this);
        }
    }

    internal class UsersController : RequestController, IUsersController
    {
        public UsersController(PridavexClient client) : base(client)
        {
            Users = new User[0];
        }

        public event EventHandler<RequestControllerEventArgs<IUsersController>> UsersLoaded;

        public User[] Users { get; private set; }

        public void LoadUser(string login)
        {
            Request(() =>
            {
                Users = Client.Users.Where(u => u.Login == login).ToArray();
                return Users.Length == 0 ? new RequestError(2, "no user " + login) : null;
            }, () => UsersLoaded, (IUsersController)this);
        }
    }

    internal class GamesController : RequestController, IGamesController
    {
        public GamesController(PridavexClient client) : base(client)
        {
            Games = new GameEntry[0];
        }

        public event EventHandler<RequestControllerEventArgs<IGamesController>> GamesLoaded;

        public GameEntry[] Games { get; private set; }

        public void LoadGames(Range range, GamesList list, User user)
        {
            Request(() => null, () => GamesLoaded, (IGamesController)this);
        }
    }
}
