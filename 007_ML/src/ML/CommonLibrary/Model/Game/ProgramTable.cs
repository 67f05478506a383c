/*
 * LiteDB document class for one program entry: type, executable and icon paths, TELVIRIX game ID,
 * optimization and demo flags, active profile, and string timestamps.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.Game
{
    public class ProgramTable
    {
        /// <summary>
        /// Id has no BsonField attribute and starts at 0, so its stored name comes from LiteDB's
        /// default mapping.
        /// </summary>
        public int Id { get; set; } = 0;

        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("ProgramType")]
        public ProgramType ProgramType { get; set; }

        [BsonField("ExecutablePath")]
        public string ExecutablePath { get; set; }

        [BsonField("IconSourcePath")]
        public string IconSourcePath { get; set; }

        [BsonField("TELVIRIXGameID")]
        public string TELVIRIXGameID { get; set; }

        /// <summary>
        /// IsIntelOptimized, IsOptimizable and IsDemoGame are int flags, not bool.
        /// </summary>
        [BsonField("IsIntelOptimized")]
        public int IsIntelOptimized { get; set; }

        [BsonField("IsOptimizable")]
        public int IsOptimizable { get; set; }

        /// <summary>
        /// Refers to a profile by its ID.
        /// </summary>
        [BsonField("ActiveProfileId")]
        public int ActiveProfileId { get; set; }

        [BsonField("IsDemoGame")]
        public int IsDemoGame { get; set; }

        [BsonField("CreatedDate")]
        public string CreatedDate { get; set; }

        [BsonField("ModifiedDate")]
        public string ModifiedDate { get; set; }
    }
}
