/*
 * Declares a writable per-program graphics container covering anti-aliasing mode, type and
 * sampling level, anisotropic filtering and its level, texture filtering, tessellation, vertical
 * sync, frame pacing and pixel scaling.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Game.D3DModel;
using ML.CommonLibrary.Model.Settings;

namespace MIVOVEX.Core.Service.Program
{
    public interface IAdvancedSettings : ISettingContainer
    {
        AntiAliasing AntiAliasing { get; set; }
        AntiAliasingTypes AntiAliasingType { get; set; }
        /// <summary>
        /// The sampling level is a plain int, while the anisotropic level has its own type.
        /// </summary>
        int AntiAliasingSamplingLevel { get; set; }
        AnisotropicFiltering AnisotropicFiltering { get; set; }
        AnisotropicFilterLevel AnisotropicFilteringLevel { get; set; }
        TextureFilterMode TextureFilteringMode { get; set; }
        bool AdaptiveTessellation { get; set; }
        VerticalSync VerticalSync { get; set; }
        bool FramePacing { get; set; }
        PixelScalingMode PixelScaling { get; set; }
    }
}
