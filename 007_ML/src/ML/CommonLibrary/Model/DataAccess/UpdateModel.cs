/*
 * Stores one update record in LiteDB, with each property mapped to a fixed document field name
 * through BsonField. Versions, dates and the download URL are plain strings, while IsCurrent and
 * ShowNotification are ints rather than bools.
 */
using LiteDB;
using System;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class UpdateModel
    {
        /// <summary>
        /// The stored key is the BsonField name, not the property name. Renaming a property is
        /// harmless, but changing an attribute string leaves existing records' values out of that
        /// property.
        /// </summary>
        [BsonField("Id")]
        public int Id { get; set; }


        [BsonField("Type")]
        public string Type { get; set; }


        [BsonField("Name")]
        public string Name { get; set; }


        [BsonField("ReleaseDate")]
        public string ReleaseDate { get; set; }


        [BsonField("NewVersion")]
        public string NewVersion { get; set; }

        [BsonField("CurrentVersion")]
        public string CurrentVersion { get; set; }


        [BsonField("ShortDescription")]
        public string ShortDescription { get; set; }


        [BsonField("FullDescription")]
        public string FullDescription { get; set; }


        [BsonField("DownloadURL")]
        public string DownloadURL { get; set; }


        [BsonField("IsCurrent")]
        public int IsCurrent { get; set; }


        [BsonField("ShowNotification")]
        public int ShowNotification { get; set; }
    }
}
