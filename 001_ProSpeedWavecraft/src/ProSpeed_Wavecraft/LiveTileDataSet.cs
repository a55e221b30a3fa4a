/*
 * Writes the app's first active tile. If the live-tile setting is on and the Pridavex session is
 * authenticated, the tile is written at once with the user's login and picture. News and the
 * global ranking then load asynchronously, and each result rewrites the tile with the values known
 * so far. Otherwise the tile is reset to its title and background with a count of 0.
 */
using System;
using System.Linq;
using Microsoft.Phone.Shell;
using Pridavex.CoreSocial.API.Model;

namespace ProSpeed_Wavecraft
{
    public class LiveTileDataSet
    {
        public const string AGENT_NAME = "ProSpeed:Wavecraft";

        public LiveTileDataSet()
        {
            MessageCount = null;
            GlobalRank = null;
        }

        public int? MessageCount
        {
            get;
            set;
        }

        public ulong? GlobalRank
        {
            get;
            set;
        }

        /// <summary>
        /// Null values fall back to defaults: a count of 0 and empty back text. A rank of 42 shows
        /// as "global: #42".
        /// </summary>
        private void SetTileData()
        {
            var pagetileData = new StandardTileData
            {
                Title = "PS:Wavecraft",
                BackgroundImage = new Uri("tile.png", UriKind.Relative),
                Count = MessageCount.HasValue ? MessageCount.Value : 0,
                BackTitle = Game.PridavexClient.Session.User.Login,
                BackContent = GlobalRank.HasValue ? "global: #" + GlobalRank.Value : "",
            };

            if (Game.PridavexClient.Session.User.HasValidImage)
            {
                pagetileData.BackBackgroundImage = new Uri(Game.PridavexClient.Session.User.ImageURL, UriKind.RelativeOrAbsolute);
            }

            // First throws if ActiveTiles is empty.
            ShellTile singleTile = ShellTile.ActiveTiles.First();
            singleTile.Update(pagetileData);
        }

        public void Update()
        {
            if (Settings.GetSettings().LiveTile && Game.PridavexClient.Session.IsAuthenticated)
            {
                // The first write has no counts yet; the two loads below may finish in either
                // order, and each rewrites the tile.
                SetTileData();
                
                var newsController = Game.PridavexClient.CreateNewsFeedController();
                newsController.NewsLoaded += ControllerNewsLoaded;
                newsController.LoadNews();

                var rankController = Game.PridavexClient.CreateRankingController();
                rankController.RankingLoaded += RankControllerRankingLoaded;
                rankController.LoadRanking(rankController.GlobalSearchList, 0);
            }
            else
            {
                var pagetileData = new StandardTileData
                {
                    Title = "PS:Wavecraft",
                    BackgroundImage = new Uri("tile.png", UriKind.Relative),
                    Count = 0,
                };

                var singleTile = ShellTile.ActiveTiles.First();
                singleTile.Update(pagetileData);
            }
        }

        void RankControllerRankingLoaded(object sender, RequestControllerEventArgs<Pridavex.CoreSocial.API.IRankingController> e)
        {
            GlobalRank = e.Controller.Rank;
            SetTileData();
        }

        private void ControllerNewsLoaded(object sender, RequestControllerEventArgs<Pridavex.CoreSocial.API.INewsFeedController> e)
        {
            // Unread items are counted from zero on every load. For example, 5 items with 2 unread
            // give a tile count of 2.
            MessageCount = 0;

            foreach (NewsFeedItem item in e.Controller.NewsItems)
            {
                if (item.IsRead == false)
                {
                    MessageCount = MessageCount + 1;
                }
            }
            SetTileData();
        }
        
        public static void UpdateAgent()
        {
        }
    }
}
