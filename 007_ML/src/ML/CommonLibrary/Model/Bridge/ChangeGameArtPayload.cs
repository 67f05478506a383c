/*
 * Carries a source path and a target directory for game art; both start null.
 */
using System;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class ChangeGameArtPayload
    {
        public ChangeGameArtPayload()
        {

        }

        public string SourcePath { get; set; }

        public string Directory { get; set; }
    }
}
