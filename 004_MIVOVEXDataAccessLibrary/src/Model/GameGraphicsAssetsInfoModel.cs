/*
 * Describes a stored graphics asset as a LiteDB document: integer identifiers and a version
 * alongside the asset's path, each field named by its BsonField attribute.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class GameGraphicsAssetsInfoModel
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("AssetId")]
        public int AssetId { get; set; }

        [BsonField("TitleId")]
        public int TitleId { get; set; }

        [BsonField("Version")]
        public int Version { get; set; }

        [BsonField("AssetPath")]
        public string AssetPath { get; set; }
    }
}
