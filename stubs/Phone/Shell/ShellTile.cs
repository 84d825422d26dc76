// Stands in for the phone's Microsoft.Phone.Shell.ShellTile and StandardTileData: the Start screen's live tiles.
// There is no Start screen here: the pinned tiles are a list kept for this run, starting with the application's
// own tile; what a tile shows is not drawn anywhere, so Update has nothing to do.
namespace Microsoft.Phone.Shell
{
    using System;
    using System.Collections.Generic;

    public class ShellTile
    {
        private static readonly List<ShellTile> Tiles = new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative)) };

        private ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return Tiles; }
        }

        public Uri NavigationUri { get; private set; }

        public static void Create(Uri navigationUri, StandardTileData initialData)
        {
            Tiles.Add(new ShellTile(navigationUri));
        }

        public void Update(StandardTileData data)
        {
        }
    }

    public class StandardTileData
    {
        public string Title { get; set; }

        public Uri BackgroundImage { get; set; }

        public int? Count { get; set; }

        public string BackTitle { get; set; }

        public string BackContent { get; set; }

        public Uri BackBackgroundImage { get; set; }
    }
}
