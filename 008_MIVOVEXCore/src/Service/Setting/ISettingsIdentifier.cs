namespace MIVOVEX.Core.Service.Setting
{
    /// <summary>
    /// Names a settings container twice: one identity for building it, one name users pick.
    /// </summary>
    public interface ISettingsIdentifier
    {
        /// <summary>
        /// Internal identification for construction.
        /// </summary>
        string Identity { get; }
        /// <summary>
        /// Name identifier authored by users.
        /// </summary>
        string Name { get; }
    }
}
