/*
 * Stores one configuration entry in LiteDB as a name and string value, with keys fixed by
 * BsonField.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class TELVIRIXConfigurationTable
    {
        [BsonField("Id")]
        public int Id { get; set; }
        [BsonField("ConfigurationName")]
        public string ConfigurationName { get; set; }

        [BsonField("Value")]
        public string Value { get; set; }


    }
}
