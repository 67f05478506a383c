using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Initializer
{
    using ML.CommonLibrary.Model.Bridge;
    using ML.CommonLibrary.Model.System;

    /// <summary>
    /// Aggregates settings from all components and tracks whether initialization has run.
    /// </summary>
    public interface IAllInitializationService
    {
        /// <summary>
        /// Refreshes all the data in all components
        /// </summary>
        /// <returns>task</returns>
        Task RefreshAsync();

        /// <summary>
        /// Determines whether an ALS sensor is available based on if ADL is still returning any luxs
        /// </summary>
        /// <returns>Flag regarding the availability of an ALS sensor</returns>
        bool IsALSSensorAvailable();

        /// <summary>
        /// Gets all the TELVIRIX settings
        /// </summary>
        /// <returns></returns>
        Dictionary<AllComponents, object> GetAllSettings();

        /// <summary>
        /// Gets all the settings for a specific TELVIRIX component
        /// </summary>
        /// <returns>The settings for a specific component</returns>
        object GetAllSettingsByComponent(AllComponents component);

        /// <summary>
        /// Check whether the service is initialized
        /// </summary>
        /// <returns>flag</returns>
        bool Initialized();

        /// <summary>
        /// Sets the service to not initialized
        /// </summary>
        /// <param name="value">flag</param>
        void SetInitialization(bool value);

        /// <summary>
        /// Gets the all payload.
        /// </summary>
        /// <returns>The all payload.</returns>
        AllPayload GetAllPayload();

        /// <summary>
        /// Gets the core family.
        /// </summary>
        /// <returns>The core family.</returns>
        CoreFamily GetCoreFamily();
    }
}
