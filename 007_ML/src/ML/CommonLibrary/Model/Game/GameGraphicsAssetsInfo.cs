/*
 * Versioned graphics asset entry for a title, holding the path to the asset.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class GameGraphicsAssetsInfo
    {
        public int AssetId { get; set; }
        public int TitleId { get; set; }
        public int Version { get; set; }

        public string AssetPath { get; set; }
    }
}
