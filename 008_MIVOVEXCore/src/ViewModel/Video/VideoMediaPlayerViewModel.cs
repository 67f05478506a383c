/*
 * Represents one video media player entry by its id. Initialization fetches the player model from
 * IVideoService and attaches a FeatureImageViewModel built from the model's image source. Name
 * falls back to an empty string while no model is loaded, which also holds again after Cleanup or
 * Dispose clear it. Selection changes go through SetSelected.
 */
using System;
using System.Threading.Tasks;
using MIVOVEX.Core.Service.Video;
using ML.CommonLibrary.Logging;
using MIVOVEX.Core.ViewModel.Common;

namespace MIVOVEX.Core.ViewModel.Video
{
    public class VideoMediaPlayerViewModel : AsyncBaseViewModel, IDisposable
    {
        private bool _isSelected;
 
        public VideoMediaPlayerViewModel(int videoId)
        {
            try
            {
                 Identifier = videoId;
                _isSelected = false;
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoMediaPlayerViewModel>($"{nameof(VideoMediaPlayerViewModel)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
        }

        public IVideoMediaPlayers Model { get; private set; }

        public int Identifier { get; }

        public string Name => Model == null ? string.Empty : Model.Name;
        public bool IsSelected
        {
            get => _isSelected;
            // The setter does not store the value; it only queues a notification so that bindings
            // re-read the field that SetSelected sets.
            set => SafeDelayedRaisePropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Returns false while Model is null, that is before initialization or after Cleanup or Dispose.
        /// </summary>
        public bool IsVisible => Model != null && Model.bshowOnLoad;





        public override void Cleanup()
        {
            base.Cleanup();

            if (Model != null)
            {
                Model = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void SetSelected(bool value)
        {
            _isSelected = value;
            SafeRaisePropertyChanged(nameof(IsSelected));
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path clears the model.
            if (!disposing)
            {
                return;
            }

            if (Model != null)
            {
                Model = null;
            }
        }




        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                var service = GetService<IVideoService>();

                // If the service throws, or returns null so that the next line throws, the error
                // is logged and not rethrown; the base then still marks the view model
                // initialized, with Model possibly null.
                Model = await service.GetVideoMediaPlayerAsync(Identifier);


                Model.FeatureImageView = new FeatureImageViewModel(Model.ImageSource);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoMediaPlayerViewModel>($"{nameof(OnInitializeViewModelAsync)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
        }

    }
}
