/*
 * Extends the advanced graphics settings with one OptimizeAll switch.
 */
namespace MIVOVEX.Core.Service.Program
{
    public interface IGlobalSettings : IAdvancedSettings
    {
        bool OptimizeAll { get; set; }
    }
}
