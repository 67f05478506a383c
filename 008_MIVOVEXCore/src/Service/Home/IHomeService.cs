using MIVOVEX.Core.ViewModel.Home;
using ML.CommonLibrary.Model.System;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Home
{
    /// <summary>
    /// Home page data: background image, platform information and driver information.
    /// </summary>
    public interface IHomeService
    {
        /// <summary>
        /// Gets the Background Image Settings
        /// </summary>
        /// <returns>The path to the Background Image, as well as any other settings associated to the background image</returns>
        Task<MIVOVEX.Core.Service.Common.IFeatureImage> GetBackgroundImageAsync();

        /// <summary>
        /// Sets the background image to point to a new image
        /// </summary>
        /// <param name="path">ths path to the new image</param>
        Task SetBackgroundImageAsync(string path);

        /// <summary>
        /// Gets the PlatformId
        /// </summary>
        /// <returns></returns>
        Task<string> GetPlatformId();

        /// <summary>
        /// Gets the Corporate User IND flag
        /// </summary>
        /// <returns>The flag</returns>
        Task<bool> GetCorporateUserFlag();

        /// <summary>
        /// Returns the stored sort mode for the program list.
        /// </summary>
        Task<ProgramSortMode> GetListSortMode();

        /// <summary>
        /// Gets the Driver CUI info
        /// </summary>
        /// <returns>The object representing the Driver CUI info</returns>
        Task<DriverCUIInfo> GetDriverCUIInfoAsync();
    }
}
