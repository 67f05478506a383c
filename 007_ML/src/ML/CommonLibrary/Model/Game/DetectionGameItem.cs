/*
 * Game title entry used for detection: ID, name, TELVIRIX status code, startup arguments and an
 * attached list of detection actions.
 */
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Game
{
    public class DetectionGameItem
    {
        public int TitleId { get; set; }
        public string Name { get; set; }

        public int TELVIRIXStatus { get; set; }

        public string StartupArguments { get; set; }
        public List<GameDetectionActions> GameDetectionActions { get; set; }
    }
}
