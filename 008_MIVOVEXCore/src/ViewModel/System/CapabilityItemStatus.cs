/*
 * Marks a capability item as available or unavailable; Available is the default value, 0.
 */
namespace MIVOVEX.Core.ViewModel.System
{
    public enum CapabilityItemStatus
    {
        Available,
        UnAvailable
    }
}
