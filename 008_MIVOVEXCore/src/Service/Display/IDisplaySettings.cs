/*
 * The base for display setting containers, adding an OSName string.
 */
using MIVOVEX.Core.Model;

namespace MIVOVEX.Core.Service.Display
{
    public interface IDisplaySettings : ISettingContainer
    {
        string OSName { get; }
    }
}
