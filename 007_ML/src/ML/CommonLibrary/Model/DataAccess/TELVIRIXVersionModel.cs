/*
 * Pairs a configuration name with a string value; the parameterless constructor lets serializers
 * create an instance before setting its properties.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class TELVIRIXVersionModel
    {
        public TELVIRIXVersionModel(string configName, string value)
        {
            Configuration = configName;
            Value = value;
        }
        public TELVIRIXVersionModel()
        {
        }

        public string Configuration { get; set; }
        public string Value { get; set; }
    }
}
