using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Promotions;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Telemetry;

using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// Represents a view model for a single display promotion.
    /// </summary>
    public class PromotionItemViewModel : BaseListItemViewModel
    {
        private readonly IPromotion _model;
        private readonly FeatureImageViewModel _imageVM;

        /// <summary>
        /// Creates a new <see cref="PromotionItemViewModel"/>.
        /// </summary>
        /// <param name="model">The model for this promotion.</param>
        public PromotionItemViewModel(IPromotion model)
        {
            // The getters dereference _model without checks, so a null model is rejected here,
            // before any binding can read it.
            if (model == null)
            {
                LoggingServices.Instance.WriteLine<PromotionItemViewModel>(
                    "PromotionItemViewModel. Null value", LogLevel.Error);
                throw new ArgumentNullException(nameof(model));
            }
            _model = model;

            // The image view model is built once, so LargeTileImage always returns the same
            // instance.
            _imageVM = new FeatureImageViewModel(_model.Image);
            this.PerformActionCommand = new Nito.Mvvm.AsyncCommand(this.PerformActionAsync);
        }

        /// <inheritdoc/>
        public override string Title { get { return _model.Title; } }

        /// <summary>
        /// Gets the description of the item. To be displayed in the details view.
        /// </summary>
        public string Description { get { return _model.Description; } }

        /// <inheritdoc/>
        public override FeatureImageViewModel LargeTileImage { get { return _imageVM; } }

        /// <inheritdoc/>
        public override ICommand PerformActionCommand { get; }

        private async Task PerformActionAsync()
        {
            // Telemetry is written only after the launch returns, so a launch that throws records
            // no click.
            await GetService<ILauncherHelper>().LaunchAsync(_model.ActionLink);

            // The telemetry call is not awaited. For a TitleID of 7 the event name is
            // "Promotions_ClickedID_7".
            ServiceLocator.GetService<ITelemetryService>().WriteEvent(
                TelemetryTypeID.Events, "Promotions_ClickedID_" + _model.TitleID).Forget();
        }
    }
}
