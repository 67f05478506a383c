/*
 * Stores one game record in LiteDB: title id, launch arguments, executable location, startup
 * parameters and version. The BsonField string StartupParamters is the stored key, so changing it
 * stops saved documents from mapping onto this property.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class TELVIRIXGameTable
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("TitleId")]
        public int TitleId { get; set; }

        [BsonField("ActionArguments")]
        public string ActionArguments { get; set; }

        [BsonField("ExecutableLocation")]
        public string ExecutableLocation { get; set; }

        [BsonField("StartupParamters")]
        public string StartupParamters { get; set; }

        [BsonField("GameVersion")]
        public string GameVersion { get; set; }
    }
}
