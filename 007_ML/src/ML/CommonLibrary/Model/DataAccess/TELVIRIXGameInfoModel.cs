namespace ML.CommonLibrary.Model.DataAccess
{
    /// <summary>
    /// Cached details for one title, keyed by TitleId.
    /// </summary>
    public class TELVIRIXGameInfoModel
    {
        public int TitleId { get; set; }

        public string TitleName { get; set; }

        /// <summary>
        /// Status is kept as a plain int, so its meaning rests with the code that writes it.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Anything relevant can go in here and we deserialize if needed.
        /// </summary>
        public string GameJson { get; set; }
    }
}
