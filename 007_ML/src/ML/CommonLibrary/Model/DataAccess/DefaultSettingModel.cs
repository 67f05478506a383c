/*
 * Carries one default graphics settings profile with an id, name and profile type: anti-aliasing,
 * anisotropic and texture filtering, tessellation, vertical sync and frame pacing. Unlike the
 * LiteDB table classes, it has no BsonField attributes, and it inherits from BaseBridgeModel.
 */
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Game.D3DModel;
using ML.CommonLibrary.Model.Settings;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class DefaultSettingModel : BaseBridgeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public SettingsProfileType ProfileType { get; set; }
        public AntiAliasing AntiAliasing { get; set; }
        public AntiAliasingTypes AntiAliasingType { get; set; }
        public int AntiAliasingSamplingLevel { get; set; }
        public AnisotropicFiltering AnisotropicFiltering { get; set; }
        public AnisotropicFilterLevel AnisotropicFilteringLevel { get; set; }
        public int TextureFiltering { get; set; }
        public TextureFilterMode TextureFilteringMode { get; set; }
        public int AdaptiveTessellation { get; set; }
        public VerticalSync VerticalSync { get; set; }
        public int FramePacing { get; set; }
        /// <summary>
        /// Created and modified dates are kept as strings, so nothing here parses them, and their
        /// format is whatever the writer used.
        /// </summary>
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
    }
}
