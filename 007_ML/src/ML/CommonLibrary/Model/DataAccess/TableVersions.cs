namespace ML.CommonLibrary.Model.DataAccess
{
    /// <summary>
    /// Version record for one database table, used to decide whether the table or its version
    /// record still has to be created.
    /// </summary>
    public class TableVersions
    {
        /// <summary>
        /// Table Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Table Type
        /// </summary>
        public DBTablesStates DBTablesStates { get; set; }
        /// <summary>
        /// Table versions
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// Set once the version record for this table exists, separately from whether the table
        /// itself exists.
        /// </summary>
        public bool TableVersionRecordCreated { get; set; }
        public bool TableCreated { get; set; }
    }
}
