/*
 * LiteDB document class for one settings profile of a program. Each property maps to a BSON field
 * named by its BsonField attribute, so changing an attribute string stops existing documents from
 * loading into that property, while renaming a property alone does not.
 */
using ML.CommonLibrary.Model.Settings;
using ML.CommonLibrary.Model.Game.D3DModel;
using LiteDB;

namespace ML.CommonLibrary.Model.Game
{
    public class ProgramProfileTable
    {
        /// <summary>
        /// The key property Id is stored under the field name ProfileId, the one case where field
        /// and property names differ.
        /// </summary>
        [BsonField("ProfileId")]
        public int Id { get; set; }

        [BsonField("ProfileName")]
        public string ProfileName { get; set; }

        /// <summary>
        /// Links the profile to its program by ID.
        /// </summary>
        [BsonField("ProgramId")]
        public int ProgramId { get; set; }

        [BsonField("ProfileType")]
        public SettingsProfileType ProfileType { get; set; }

        [BsonField("GameName")]
        public string GameName { get; set; }

        /// <summary>
        /// IsActive, AdaptiveTessellation, FramePacing and IsInitial are stored as int flags rather
        /// than bool.
        /// </summary>
        [BsonField("IsActive")]
        public int IsActive { get; set; }

        [BsonField("AntiAliasing")]
        public AntiAliasing AntiAliasing { get; set; }

        [BsonField("AntiAliasingType")]
        public AntiAliasingTypes AntiAliasingType { get; set; }

        /// <summary>
        /// The sampling level is a plain int, kept beside the AntiAliasingType enum.
        /// </summary>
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

        [BsonField("IsInitial")]
        public int IsInitial { get; set; }

        [BsonField("ExecutableLocation")]
        public string ExecutableLocation { get; set; }

        /// <summary>
        /// Dates are stored as strings, so sorting or parsing them depends on the format the writer
        /// used.
        /// </summary>
        [BsonField("CreatedDate")]
        public string CreatedDate { get; set; }

        [BsonField("ModifiedDate")]
        public string ModifiedDate { get; set; }
    }
}
