/*
 * Describes one stored file: its full path as the database key, a version, and optional title and
 * profile ids. The overloaded constructors fill progressively more of these and leave the rest
 * null or zero.
 */
using LiteDB;
using System;
using System.IO;

namespace Igloo.Core.Data.Database.Models
{
    internal class TELVIRIXFile
    {
        [BsonId]
        public string FullPath { get; set; }
        /// <summary>
        /// Derived from FullPath on each read, e.g. "C:\Data\Detector\Detector.dll" gives
        /// "Detector.dll", which the collection's name-based lookups compare against.
        /// </summary>
        public string FileName => Path.GetFileName(FullPath);
        public int Version { get; set; }
        public int? TitleId { get; set; }
        public int? ProfileId { get; set; }


        public TELVIRIXFile()
        {
        }
        public TELVIRIXFile(string fullPath, int version)
        {
            FullPath = fullPath;
            Version = version;
        }
        public TELVIRIXFile(string fullPath, int version, int? titleId)
        {
            FullPath = fullPath;
            Version = version;
            TitleId = titleId;
        }
        public TELVIRIXFile(string fullPath, int version, int? titleId, int? profileId)
        {
            FullPath = fullPath;
            Version = version;
            TitleId = titleId;
            ProfileId = profileId;
        }
    }
}
