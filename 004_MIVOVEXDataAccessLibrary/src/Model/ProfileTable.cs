/*
 * Holds one profile record with only auto-properties, so it carries no logic or validation of its
 * own. The fields are its identity, name, type and game, then graphics settings (anti-aliasing,
 * anisotropic filtering, texture filtering, tessellation, vertical sync, frame pacing), the
 * executable location and two dates.
 */
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Game.D3DModel;
using ML.CommonLibrary.Model.Settings;
using System.Data.Common;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class ProfileTable
    {
        public int ProfileId { get; set; }
        public string ProfileName { get; set; }
        public SettingsProfileType ProfileType { get; set; }
        public string GameName { get; set; }
        public int IsActive { get; set; }
        public AntiAliasing AntiAliasing { get; set; }
        public AntiAliasingTypes AntiAliasingType { get; set; }
        public int AntiAliasingSamplingLevel { get; set; }
        public AnisotropicFiltering AnisotropicFiltering { get; set; }
        public AnisotropicFilterLevel AnisotropicFilteringLevel { get; set; }
        public TextureFilterMode TextureFilteringMode { get; set; }
        public int AdaptiveTessellation { get; set; }
        public VerticalSync VerticalSync { get; set; }
        public int FramePacing { get; set; }
        public int IsInitial { get; set; }
        public string ExecutableLocation { get; set; }
        /// <summary>
        /// Both dates are plain strings; nothing here parses or checks their format.
        /// </summary>
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
    }
}
