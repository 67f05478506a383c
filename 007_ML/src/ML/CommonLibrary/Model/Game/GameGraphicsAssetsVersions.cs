/*
 * Version of a graphics asset per title, labelled with the game name; unlike the info record it
 * carries no path.
 */
using System;

namespace ML.CommonLibrary.Model.Game
{
    public class GameGraphicsAssetsVersions
    {
        public int AssetId { get; set; }
        public int TitleId { get; set; }
        public int Version { get; set; }
        public string Game { get; set; }
    }
}
