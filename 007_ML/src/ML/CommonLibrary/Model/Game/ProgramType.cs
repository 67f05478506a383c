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
        // Programs reached through a shortcut; the front end's default when it asks for available programs.
        Shortcut = 3
    }
}
