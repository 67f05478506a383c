/*
 * A profile id paired with the path where that profile is located.
 */
namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixGameAvailableProfile
    {
        public int ProfileId { get; set; }

        public string LocationPath { get; set; }
    }
}
