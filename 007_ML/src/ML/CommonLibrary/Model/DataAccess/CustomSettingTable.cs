/*
 * One custom-setting row: Value is stored as text alongside a Type string, linked by ProfileId,
 * with its dates kept as strings.
 */
using System;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class CustomSettingTable
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public int ProfileId { get; set; }
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
    }
}
