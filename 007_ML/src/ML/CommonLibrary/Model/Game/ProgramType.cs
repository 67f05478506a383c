namespace ML.CommonLibrary.Model.Game
{
    public enum ProgramType
    {
        /// <summary>
        /// Program is zero, the default for an unset field.
        /// </summary>
        Program = 0,
        Game,
        Default,
    }
}
