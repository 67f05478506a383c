namespace MIVOVEX.Core.Service.Program
{
    /// <summary>
    /// The settings of one program's settings profile: its custom and advanced (3D) settings.
    /// </summary>
    public interface IProgramSettings : IAdvancedSettings
    {
    }
}
