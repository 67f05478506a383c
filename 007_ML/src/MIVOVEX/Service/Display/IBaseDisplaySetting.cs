/*
 * Declares the contract for display settings that carry an integer Id.
 */
namespace MIVOVEX.Service.Display
{
    public interface IBaseDisplaySetting
    {
        int Id { get; set; }
    }
}
