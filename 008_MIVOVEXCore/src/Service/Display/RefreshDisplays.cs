/*
 * Holds one public flag, CloneRefresh, which is false when the argument is omitted.
 */
namespace MIVOVEX.Core.Service.Display
{
    public class RefreshDisplays
    {
        public bool CloneRefresh;

        public RefreshDisplays(bool _cloneRefresh = false)
        {
            CloneRefresh = _cloneRefresh;
        }
    }
}
