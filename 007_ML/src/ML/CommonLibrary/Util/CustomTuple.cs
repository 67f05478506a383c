namespace ML.CommonLibrary.Util
{
    /// <summary>
    /// A pair of values. Callers read the two items under the names that fit them: Width and
    /// Height for a resolution, Messages and FailedIndices for a list of results, FilePath and
    /// FileStream for a picked file.
    /// </summary>
    public class CustomTuple<T1, T2>
    {
        public CustomTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; }

        public T2 Item2 { get; }

        public T1 Width => Item1;

        public T2 Height => Item2;

        public T1 Messages => Item1;

        public T2 FailedIndices => Item2;

        public T1 FilePath => Item1;

        public T2 FileStream => Item2;
    }
}
