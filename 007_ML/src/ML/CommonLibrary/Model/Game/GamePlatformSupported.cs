/*
 * Platform support entry for a title and version, with a BIGS value and a list of experience
 * names.
 */
using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Game
{
    public class GamePlatformSupported
    {
        public int TitleId { get; set; }

        public int Version { get; set; }

        public int BIGS { get; set; }

        public List<string> Experiences { get; set; }
    }
}
