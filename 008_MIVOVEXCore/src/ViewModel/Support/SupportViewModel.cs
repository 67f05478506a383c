/*
 * Builds the support page from three tab view models: links, diagnostics and legal. They are
 * created once in the constructor and exposed both by name and as the Items sequence. The page
 * also records which tab the user opens.
 */
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using ML.CommonLibrary.Model.Support;
using ML.CommonLibrary.Model.Telemetry;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Support
{
    public class SupportViewModel : BasePageViewModel
    {
        #region Constructor
        public SupportViewModel()
        {
            Links = new SupportLinksViewModel();
            Diagnostic = new SupportDiagnosticViewModel();
            Legal = new SupportLegalViewModel();

            // The array order is the tab order: Tab0 maps to Links, Tab1 to Diagnostic and Tab2 to
            // Legal, matching the event names in RecordTelemetryTabSwitch.
            Items = new AsyncBaseViewModel[]
            {
                Links,
                Diagnostic,
                Legal,
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Holds the same three instances that the named properties return.
        /// </summary>
        public IEnumerable<AsyncBaseViewModel> Items { get; }
        public SupportLinksViewModel Links { get; }
        public SupportDiagnosticViewModel Diagnostic { get; }
        public SupportLegalViewModel Legal { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Awaits a page-type telemetry event for the chosen tab. Any index other than the three
        /// listed logs nothing.
        /// </summary>
        public async Task RecordTelemetryTabSwitch(SupportTabIndex tabIndex)
        {
            switch (tabIndex)
            {
                case SupportTabIndex.Tab0:
                    await ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Page, "Support_Page_OnlineResources_Tab_Clicked");
                    break;
                case SupportTabIndex.Tab1:
                    await ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Page, "Support_Page_SystemDiagnostic_Tab_Clicked");
                    break;
                case SupportTabIndex.Tab2:
                    await ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Page, "Support_Page_Legal_Tab_Clicked");
                    break;
                default:
                    break;
            }

            await Task.CompletedTask;
        }
        #endregion
    }
}
