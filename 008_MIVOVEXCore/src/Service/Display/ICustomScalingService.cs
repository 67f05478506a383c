using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Setting;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// Reads and applies custom scaling values for a display.
    /// </summary>
    public interface ICustomScalingService : IDataService, ISettingsOwner
    {
        /// <summary>
        /// These return the current horizontal and vertical scale values as integers.
        /// </summary>
        int GetXScaleValue();
        int GetYScaleValue();

        /// <summary>
        /// Sets the scaled width/height on display when apply is clicked in custom scale window
        /// </summary>
        /// <param name="deviceID">device id of the display</param>
        /// <param name="xVal">scaled width</param>
        /// <param name="yVal">scaled height</param>
        /// <returns></returns>
        Task SetScaleValue(string deviceID, int xVal, int yVal);

        /// <summary>
        /// Checks if request refresh for telvirix mutable is already initialized
        /// </summary>
        /// <returns>if initilaize has been called</returns>
        Task<bool> Initialized();

        /// <summary>
        /// Reloads custom scaling settings for the display with the given device id.
        /// </summary>
        Task RefreshCustomScaleSettings(string deviceID);
    }
}
