/*
 * Named JSON content stored in LiteDB, keyed by Name, with a version and a UTC download timestamp.
 */
using System;
using LiteDB;

namespace Igloo.Core.Data.Database.Models
{
    internal class JsonStorage
    {
        [BsonId]
        public String Name { get; set; }

        public String Content { get; set; }

        public DateTime DownloadDate { get; set; }

        public int Version { get; set; }

        /// <summary>
        /// The parameterless constructor leaves DownloadDate at its default. The three-argument one
        /// stamps the current UTC time.
        /// </summary>
        public JsonStorage(){}

        public JsonStorage(String name, String content, int version)
        {
            Name = name;
            Content = content;
            Version = version;
            DownloadDate = DateTime.UtcNow;
        }
    }
}
