// Plain stand-in for the phone's start-screen tile (Microsoft.Phone.Shell): one primary tile whose
// Update prints the tile data.
using System;
using System.Collections.Generic;
using Stubs;

namespace Microsoft.Phone.Shell
{
    public class StandardTileData
    {
        public string Title { get; set; }
        public Uri BackgroundImage { get; set; }
        public int Count { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    public class ShellTile
    {
        private static readonly ShellTile PrimaryTile = new ShellTile();

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { yield return PrimaryTile; }
        }

        public void Update(StandardTileData data)
        {
            // Update only prints the data here; the phone would redraw the tile on the start
            // screen.
            ConsoleHost.Print("[live tile] " + data.Title + " (" + data.Count + ") " + data.BackgroundImage + " | " +
                              data.BackTitle + " " + data.BackContent + " " + data.BackBackgroundImage);
        }
    }
}
