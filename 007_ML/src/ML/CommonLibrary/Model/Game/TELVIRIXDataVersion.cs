/*
 * Wraps a single string Value as the TELVIRIX data version.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class TELVIRIXDataVersion
    {
        public string Value { get; set; }
    }
}
