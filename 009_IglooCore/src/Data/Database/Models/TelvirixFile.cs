/*
 * File record keyed by its full path, optionally tied to a title and a profile.
 */
using System.IO;
using LiteDB;

namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixFile
    {
        [BsonId]
        public string FullPath { get; set; }

        /// <summary>
        /// Derived from FullPath on every read, so a path ending in a separator yields an empty
        /// name.
        /// </summary>
        public string FileName => Path.GetFileName(FullPath);

        public int Version { get; set; }

        public int? TitleId { get; set; }

        public int? ProfileId { get; set; }

        public TelvirixFile(){}

        /// <summary>
        /// The shorter constructors leave TitleId and ProfileId null, so such records never match
        /// the title-filtered lookups.
        /// </summary>
        public TelvirixFile(string fullPath, int version)
        {
            FullPath = fullPath;
            Version = version;
        }

        public TelvirixFile(string fullPath, int version, int? titleId)
        {
            FullPath = fullPath;
            Version = version;
            TitleId = titleId;
        }

        public TelvirixFile(string fullPath, int version, int? titleId, int? profileId)
        {
            FullPath = fullPath;
            Version = version;
            TitleId = titleId;
            ProfileId = profileId;
        }
    }
}
