/*
 * Contract with one call, GetCoreFamilyInfo, which returns a CoreFamilyInfo.
 */
using ML.CommonLibrary.Model.Bridge;

namespace MIVOVEX.ML.BackgroundSysTray.ServiceModel.PlatformInfo
{
    public interface IPlatformInfoService
    {
        CoreFamilyInfo GetCoreFamilyInfo();
    }
}
