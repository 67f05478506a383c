/*
 * LiteDB document holding one settings profile for a program. It carries identity fields (profile
 * id and name, program id, type, game name, executable location), graphics options stored as enums
 * or ints, and created and modified dates kept as strings. Stored key names come from the
 * BsonField attributes, not from the property names.
 */
using LiteDB;
using ML.CommonLibrary.Model.Enums;
using ML.CommonLibrary.Model.Enums.D3DModel;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class ProgramProfileTable
    {
        /// <summary>
        /// The Id property is stored under the key "ProfileId", so queries that name the field must
        /// use "ProfileId".
        /// </summary>
        [BsonField("ProfileId")]
        public int Id { get; set; }
        [BsonField("ProfileName")]
        public string ProfileName { get; set; }
        [BsonField("ProgramId")]
        public int ProgramId { get; set; }
        [BsonField("ProfileType")]
        public SettingsProfileType ProfileType { get; set; }
        [BsonField("GameName")]
        public string GameName { get; set; }
        /// <summary>
        /// IsActive and IsInitial are stored as integers rather than booleans, so readers compare
        /// numbers.
        /// </summary>
        [BsonField("IsActive")]
        public int IsActive { get; set; }


        [BsonField("AntiAliasing")]
        public AntiAliasing AntiAliasing { get; set; }

        [BsonField("AntiAliasingType")]
        public AntiAliasingTypes AntiAliasingType { get; set; }

        [BsonField("AntiAliasingSamplingLevel")]
        public int AntiAliasingSamplingLevel { get; set; }

        [BsonField("AnisotropicFiltering")]
        public AnisotropicFiltering AnisotropicFiltering { get; set; }

        [BsonField("AnisotropicFilteringLevel")]
        public AnisotropicFilterLevel AnisotropicFilteringLevel { get; set; }

        [BsonField("TextureFilteringMode")]
        public TextureFilterMode TextureFilteringMode { get; set; }

        [BsonField("AdaptiveTessellation")]
        public int AdaptiveTessellation { get; set; }

        [BsonField("VerticalSync")]
        public VerticalSync VerticalSync { get; set; }

        [BsonField("FramePacing")]
        public int FramePacing { get; set; }

        [BsonField("ImageSharpeningLevel")]
        public int ImageSharpeningLevel { get; set; }

        [BsonField("ImageSharpeningMode")]
        public SharpeningFilterMode ImageSharpeningMode { get; set; }

        /// <summary>
        /// Dates are plain text here, so ordering or comparing them compares strings, not points in
        /// time.
        /// </summary>
        [BsonField("ModifiedDate")]
        public string ModifiedDate { get; set; }

        [BsonField("IsInitial")]
        public int IsInitial { get; set; }
        [BsonField("ExecutableLocation")]
        public string ExecutableLocation { get; set; }

        [BsonField("CreatedDate")]
        public string CreatedDate { get; set; }
    }
}
