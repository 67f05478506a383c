/*
 * Holds one shared set of UI look values for bindings: the current theme profile, a background
 * brush, list and text brushes, a font family and an image-visibility flag. Only the Instance
 * getter creates the object, and it then calls SetColorsOnProfile with the default profile;
 * assigning CurrentProfile calls it again. Each look property setter raises its notification
 * through the base view model's UI-thread dispatch.
 */
using GalaSoft.MvvmLight;
using ML.CommonLibrary.Model.Preferences;
using Windows.Storage;
using MIVOVEX.Core.ViewModel;
using Windows.UI.Xaml.Media;
using System.Threading.Tasks;
using ML.CommonLibrary.Logging;
using System;

namespace MIVOVEX
{
    public class CustomUISettings : BasePageViewModel
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance.
        /// </summary>
        private static CustomUISettings _instance = null;

        public ThemeProfiles _currentProfile = ThemeProfiles.DefaultTheme;
        private bool _imageVisible;
        private Brush _currentBackGroundStyle;
        
        private SolidColorBrush _gamesListView;


        private SolidColorBrush _listText;
        private FontFamily _fontFamily;

        /// <summary>
        /// Private, so instances come only from Instance. The background starts as the application
        /// resource named PageBackgroundLayer2Brush; when that key is missing, TryGetValue leaves
        /// the value null, and the as-cast also gives null for a value that is not a Brush.
        /// </summary>
        private CustomUISettings()
        {
            try
            {
                // check for problems associated with the brush not existing

                Windows.UI.Xaml.Application.Current.Resources.TryGetValue("PageBackgroundLayer2Brush", out object brushResource);
                _currentBackGroundStyle = brushResource as Brush;
            }

            catch (Exception ex)
            {
                // Any exception while reading resources is logged, and the background brush stays
                // null.
                LoggingServices.Instance.WriteLine<CustomUISettings>($"CustomUISettings. ctor. Error:{ex.Message}", LogLevel.Error);
            }
        }

        public static CustomUISettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CustomUISettings();
                    // The returned task is not awaited, so Instance returns without waiting for
                    // it.
                    _instance.SetColorsOnProfile(_instance._currentProfile);
                }

                return _instance;
            }
        }

        public ThemeProfiles CurrentProfile
        {
            get
            {
                return _currentProfile;
            }

            set
            {
                _currentProfile = value;
                // Hands the new profile to SetColorsOnProfile without awaiting its task.
                SetColorsOnProfile(_currentProfile);
            }
        }

        public bool ImageVisible
        {
            get
            {
                return _imageVisible;
            }
            set
            {
                _imageVisible = value;
                SafeRaisePropertyChanged(nameof(ImageVisible));
            }
        }

        public SolidColorBrush ListTextColor
        {
            get
            {
                return _listText;
            }
            set
            {
                _listText = value;
                SafeRaisePropertyChanged(nameof(ListTextColor));
            }
        }

        public FontFamily FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                _fontFamily = value;
                SafeRaisePropertyChanged(nameof(FontFamily));
            }
        }

        public Brush CurrentBackGroundStyle
        {
            get
            {
                return _currentBackGroundStyle;
            }

            set
            {
                _currentBackGroundStyle = value;
                SafeRaisePropertyChanged(nameof(CurrentBackGroundStyle));
            }
        }


        public SolidColorBrush GamesListViewColor
        {

            get
            {
                return _gamesListView;

            }

            set
            {
                _gamesListView = value;
                SafeRaisePropertyChanged(nameof(GamesListViewColor));
            }
        }

        public async Task SetColorsOnProfile(ThemeProfiles theme)
        {
        }
    }
}
