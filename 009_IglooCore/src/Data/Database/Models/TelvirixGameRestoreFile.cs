/*
 * A file to restore, given by its original name and a location path.
 */
namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixGameRestoreFile
    {
        public string OriginalFileName { get; set; }

        public string LocationPath { get; set; }
    }
}
