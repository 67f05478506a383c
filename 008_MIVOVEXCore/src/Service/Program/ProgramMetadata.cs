using System;
using System.Globalization;
using MIVOVEX.Core.Service.Common;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.System;

namespace MIVOVEX.Core.Service.Program
{
    /// <summary>
    /// A program of the library (a ProgramTable row of the store), or a game a scan found
    /// (Identifier 0 until it is added). Its icon is its executable's until art is chosen.
    /// </summary>
    public class ProgramMetadata : IProgramMetadata
    {
        public ProgramMetadata(ProgramTable table, string activeOptimizationName = null)
        {
            Identifier = table.Id;
            Name = table.Name;
            ProgramType = table.ProgramType;
            IconSourcePath = table.IconSourcePath;
            ExecutablePath = table.ExecutablePath;
            TELVIRIXGameId = table.TELVIRIXGameID;
            IsIntelOptimizationActive = table.IsIntelOptimized == 1;
            IsOptimizable = table.IsOptimizable == 1;
            IsDemoGame = table.IsDemoGame == 1;
            ActiveOptimizationName = activeOptimizationName;
            // The store writes dates in en-us.
            DateTime.TryParse(table.ModifiedDate, new CultureInfo("en-us"), DateTimeStyles.None, out DateTime modified);
            RecentTimeStamp = modified;
        }

        public int Identifier { get; set; }
        public string Name { get; set; }
        public ProgramType ProgramType { get; }
        public CoreFamily Family { get; set; }
        public IFeatureImage LargeTileImage => new FeatureImage(IconSourcePath);
        public string IconSourcePath { get; internal set; }
        public Uri IconSourceUri => new Uri(IconSourcePath);
        public string ExecutablePath { get; }
        public string TELVIRIXGameId { get; }
        public DateTime RecentTimeStamp { get; }
        public string ActiveOptimizationName { get; }
        public bool IsIntelOptimizationActive { get; set; }
        public bool IsOptimizable { get; set; }
        public bool HasExternalGameSettings => false;
        public bool IsDemoGame { get; }
    }
}
