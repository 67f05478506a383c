/*
 * Data shape for a game as received from the API: title id, name, a status number, detection
 * actions and startup arguments.
 */
using System.Collections.Generic;

namespace Igloo.Core.Data.ApiConnection
{
    public class GameDataModel
    {
        public int TitleId { get; set; }
        public string Name { get; set; }
        public int TELVIRIXStatus { get; set; }

        public List<GameDetectionActions> DetectionActions { get; set; }
        public List<GameStartupArgument> StartupArguments { get; set; }
    }
}
