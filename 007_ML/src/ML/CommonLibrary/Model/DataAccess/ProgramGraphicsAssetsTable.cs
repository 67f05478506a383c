/*
 * Stores one graphics asset entry in LiteDB, linking an asset id and a title id, with a version
 * number and the asset's path.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class ProgramGraphicsAssetsTable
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
