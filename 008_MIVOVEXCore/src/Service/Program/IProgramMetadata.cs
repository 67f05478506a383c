/*
 * Declares the descriptive data for one program: identity, name, type, family, images, paths,
 * recent-use time and optimization state. Identifier, Name, Family and the two optimization flags
 * are settable, and every other member is read-only.
 */
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.System;
using System;

namespace MIVOVEX.Core.Service.Program
{
    public interface IProgramMetadata
    {
        int Identifier { get; set; }
        string Name { get; set; }
        ProgramType ProgramType { get; }
        CoreFamily Family { get; set; }
        Common.IFeatureImage LargeTileImage { get; }
        string IconSourcePath { get; }
        Uri IconSourceUri { get; }
        string ExecutablePath { get; }
        string TELVIRIXGameId { get; }
        DateTime RecentTimeStamp { get; }
        string ActiveOptimizationName { get; }
        bool IsIntelOptimizationActive { get; set; }
        bool IsOptimizable { get; set; }
        bool HasExternalGameSettings { get; }
        bool IsDemoGame { get; }
    }
}
