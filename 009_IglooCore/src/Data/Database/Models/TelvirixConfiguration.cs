/*
 * A named setting whose ConfigurationName is its database key and whose Value is free text.
 */
using LiteDB;

namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixConfiguration
    {
        [BsonId]
        public string ConfigurationName { get; set; }
        public string Value { get; set; }

        public TelvirixConfiguration()
        {
        }
    }
}
