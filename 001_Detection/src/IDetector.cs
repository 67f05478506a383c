/*
 * Contract for detectors that collect found executable paths and report detection results.
 */
using System.Collections.Generic;

namespace Detection
{
    interface IDetector
    {
        List<string> ExecutableLocations { get; set; }
        bool Detect();
        bool ConfirmDetection();
    }
}
