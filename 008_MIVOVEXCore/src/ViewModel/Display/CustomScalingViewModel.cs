using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Localization;

using ML.CommonLibrary.Logging;

using Nito.Mvvm;
using System;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Display
{
    /// <summary>
    /// View model for the custom scaling view.
    /// </summary>
    public class CustomScalingViewModel : BasePageViewModel
    {
        /// <summary>
        /// The scale values are written to the service on every set. The preview image size is
        /// derived from them.
        /// </summary>
        private int _xScale;
        private int _yScale;
        private string _deviceId;
        private double _backgroundImageWidth;
        private double _backgroundImageHeight;

        /// <summary>
        /// Creates a new instance of <see cref="CustomScalingViewModel"/>
        /// </summary>
        public CustomScalingViewModel()
        {
        }

        /// <summary>
        /// Gets the title used to describe the custom scaling view.
        /// </summary>
        public string CustomScaling_Title { get => TranslatedText.FromId(TranslationId.CustomScaling_Title).Text; }

        /// <summary>
        /// Gets the title used to indicate the x-axis scaling slider.
        /// </summary>
        public string CustomScaling_HorizontalScale { get => TranslatedText.FromId(TranslationId.CustomScaling_HorizontalScale).Text; }

        /// <summary>
        /// Gets the title used to indicate the y-axis scaling slider.
        /// </summary>
        public string CustomScaling_VerticalScale { get => TranslatedText.FromId(TranslationId.CustomScaling_VerticalScale).Text; }

        /// <summary>
        /// Gets or sets the scaling value for the x-axis.
        /// </summary>
        public int XScale
        {
            get { return _xScale; }
            set
            {
                _xScale = value;

                // Both axes are written at once for the current _deviceId, including assignments
                // made during a refresh.
                ICustomScalingService service = GetService<ICustomScalingService>();
                if (service != null)
                {
                    service.SetScaleValue(_deviceId, _xScale, _yScale);
                }

                // XScale 100 gives factor 1.0 and width 320. XScale 0 gives 0.9 and width 288.
                // XScale 200 gives 1.1 and width 352.
                double scaleFactor = 0.9 + ((double)_xScale / 1000);
                this.BackgroundImageWidth = (320 * scaleFactor);

                this.SafeRaisePropertyChanged(nameof(XScale));
            }
        }

        /// <summary>
        /// Gets or sets the scaling value for the y-axis.
        /// </summary>
        public int YScale
        {
            get { return _yScale; }
            set
            {
                _yScale = value;

                ICustomScalingService service = GetService<ICustomScalingService>();
                if (service != null)
                {
                    service.SetScaleValue(_deviceId, _xScale, _yScale);
                }

                // YScale 100 gives height 180, and YScale 0 gives 0.9 × 180 = 162.
                double scaleFactor = 0.9 + ((double)_yScale / 1000);
                this.BackgroundImageHeight = (180 * scaleFactor);

                this.SafeRaisePropertyChanged(nameof(YScale));
            }
        }

        /// <summary>
        /// Gets or sets the width of the background view image.
        /// </summary>
        public double BackgroundImageWidth
        {
            get { return _backgroundImageWidth; }
            set
            {
                _backgroundImageWidth = value;
                this.SafeRaisePropertyChanged(nameof(BackgroundImageWidth));
            }
        }

        /// <summary>
        /// Gets or sets the height of the background view image.
        /// </summary>
        public double BackgroundImageHeight
        {
            get { return _backgroundImageHeight; }
            set
            {
                _backgroundImageHeight = value;
                this.SafeRaisePropertyChanged(nameof(BackgroundImageHeight));
            }
        }

        /// <summary>
        /// Used to refresh the user interface when a different display is chosen.
        /// </summary>
        public async Task RefreshViewAsync(String deviceID)
        {
            try
            {
                // _deviceId is stored first, so the setters triggered below target the newly
                // chosen display.
                _deviceId = deviceID;

                ICustomScalingService service = GetService<ICustomScalingService>();

                if (service != null)
                {
                    // The scale values are read only after the refresh for this device has
                    // completed.
                    await service.RefreshCustomScaleSettings(deviceID);

                    // Assigning through the properties writes back to the service and resizes the
                    // preview. Both values are read first, so every write pairs the new X with the
                    // new Y.
                    _yScale = service.GetYScaleValue();
                    XScale = service.GetXScaleValue();
                    YScale = _yScale;
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown. Properties already assigned before the
                // failure keep their new values.
                LoggingServices.Instance.WriteLine<CustomScalingViewModel>("RefreshViewAsync " + exception.Message + exception.InnerException, LogLevel.Error);
            }
        }
    }
}
