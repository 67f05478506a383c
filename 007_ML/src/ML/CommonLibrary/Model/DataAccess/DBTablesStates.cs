namespace ML.CommonLibrary.Model.DataAccess
{
    /// <summary>
    /// State of a table's version record against the version the code expects.
    /// </summary>
    public enum DBTablesStates
    {
        NotVersionTable,
        TableVersionMatch,
        TableVersionMisMatch,
        TableVersionNotAvailable
    }
}
