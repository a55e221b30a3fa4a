// Plain stand-in for the model types of the Pridavex social-service client SDK (its server can't
// be had): users, scores, news items, search lists and the event arguments of the requests.
using System;

namespace Pridavex.CoreSocial.API.Model
{
    public enum ScoreSearchListTimeScope
    {
        GlobalAllTimes,
        GlobalLast30Days,
        GlobalLast7Days,
        GlobalLast24Hours,
    }

    public enum ScoreSearchListCountryScope
    {
        Local,
        Worldwide,
    }

    public enum ScoreSearchListSocialScope
    {
        Buddies,
        Overall,
    }

    public enum LeaderboardTimeScope
    {
        ALLTIME,
    }

    public enum GamesList
    {
        Owned,
    }

    public class ScoreSearchList
    {
        public ScoreSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope,
                               ScoreSearchListSocialScope socialScope)
        {
            TimeScope = timeScope;
            CountryScope = countryScope;
            SocialScope = socialScope;
        }

        public ScoreSearchListTimeScope TimeScope { get; private set; }
        public ScoreSearchListCountryScope CountryScope { get; private set; }
        public ScoreSearchListSocialScope SocialScope { get; private set; }
    }

    public class Activity
    {
        public string TimeAgo { get; set; }
    }

    public class UserCounters
    {
        public int Games { get; set; }
        public int Friends { get; set; }
        public int TotalAchievements { get; set; }
    }

    public class ChallengeStatistics
    {
        public int Won { get; set; }
        public int Count { get; set; }
    }

    public class User
    {
        public User()
        {
            ID = Guid.NewGuid();
            Counters = new UserCounters();
            ChallengeStatistics = new ChallengeStatistics();
        }

        public Guid ID { get; private set; }
        public string Login { get; set; }
        public string Email { get; set; }
        public bool HasValidImage { get { return ImageURL != null; } }
        public string ImageURL { get; set; }
        public string Nationality { get; set; }
        public bool OwnsCurrentSession { get; set; }
        public Activity LastActivity { get; set; }
        public UserCounters Counters { get; private set; }
        public ChallengeStatistics ChallengeStatistics { get; private set; }
    }

    public class Score
    {
        public User User { get; set; }
        public int Mode { get; set; }
        public TimeSpan ResultAsTimeSpan { get; set; }
        public DateTime Date { get; set; }
        public ulong Rank { get; set; }
    }

    public class NewsFeedItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public string LinkURL { get; set; }
        public bool IsRead { get; set; }
    }

    public class GameEntry
    {
        public string Name { get; set; }
        public string PublisherName { get; set; }
    }

    public class RequestError
    {
        public RequestError(int errorDetail, string message)
        {
            ErrorDetail = errorDetail;
            Message = message;
        }

        public int ErrorDetail { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }

    public class RequestControllerEventArgs<T> : EventArgs
    {
        public RequestControllerEventArgs(T controller, RequestError error)
        {
            Controller = controller;
            Error = error;
        }

        public T Controller { get; private set; }
        public RequestError Error { get; private set; }

        public override string ToString()
        {
            return Error == null ? "request completed" : "request failed: " + Error;
        }
    }

    public class SessionEventArgs : EventArgs
    {
    }

    public class UnexpectedExceptionEventArgs : EventArgs
    {
    }

    public class WebBrowserEventArgs : EventArgs
    {
        public WebBrowserEventArgs(IWebBrowser sender, Uri uri, string requestUrl)
        {
            WebBrowser = sender;
            Uri = uri;
            RequestUrl = requestUrl;
        }

        public IWebBrowser WebBrowser { get; private set; }
        public Uri Uri { get; private set; }
        public string RequestUrl { get; private set; }
    }

    public interface IWebBrowser
    {
        object Object { get; }
        void NavigateTo(string url);
        event EventHandler<WebBrowserEventArgs> Navigated;
    }
}
