/*
 * Backs a dialog that lets the user rename a program and replace its icon image. RefreshDialog
 * must run after Data is set: it copies Data.Name and Data.IconSourcePath into the editable Name
 * and the displayed ImageSource, and it clears any pending art choice. EditArt asks the storage
 * picker service for an image, records its path and shows a preview from the returned stream. Save
 * compares the edited values with Data and calls the rename and art helpers only for what changed.
 * It then joins their error texts into one message, shows a failure or success dialog and
 * broadcasts ProgramsChangedMessage.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using GalaSoft.MvvmLight;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Telemetry;
using Nito.Mvvm;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;


namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// EditArtCommand and SaveCommand stay null until OnInitializeViewModelAsync has run.
    /// </summary>
    public class EditGameDetailsViewModel : AsyncBaseViewModel
    {
        private string _name;
        /// <summary>
        /// Path of the image picked in EditArt. Null means no new art has been chosen since the
        /// last RefreshDialog.
        /// </summary>
        private string _imagePath;

        private ImageSource _imageSource;

        private IRandomAccessStream _imageStream;
        private IProgramMetadata _meta;

        public EditGameDetailsViewModel()
        {
            
        }

        #region String Values

        public string EditGameDetails_Title => TranslatedText.FromId(TranslationId.EditGameDetails_Title).Text;

        public string EditGameDetails_Title_Label => TranslatedText.FromId(TranslationId.EditGameDetails_Title_Label).Text;

        public string EditGameDetails_Image_Label => TranslatedText.FromId(TranslationId.EditGameDetails_Image_Label).Text;

        public string EditGameDetails_Image_Constraints =>
             TranslatedText.FromId(TranslationId.EditGameDetails_Image_Constraints1).Text +
             Environment.NewLine +
             TranslatedText.FromId(TranslationId.EditGameDetails_Image_Constraints2).Text;

        public string EditGameDetails_Save => TranslatedText.FromId(TranslationId.EditGameDetails_Save).Text;

        #endregion

        #region Properties

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => Set(() => ImageSource, ref _imageSource, value);
        }

        public StorageFile ImageFile { get; set; }

        public ICommand EditArtCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public IProgramMetadata Data
        {
            get => _meta;
            set => Set(() => Data, ref _meta, value);
        }

        public string Name
        {
            get => _name;
            set => Set(() => Name, ref _name, value);
        }

        public string ImagePath
        {
            get => _imagePath;
            private set => Set(() => ImagePath, ref _imagePath, value);
        }

        public string InitialImagePath { get; set; }

        public IRandomAccessStream ImageStream
        {
            get => _imageStream;
            set => Set(() => ImageStream, ref _imageStream, value);
        }

        public string OriginalName { get; private set; }

        /// <summary>
        /// Set only when the picker returns a non-empty path. It gates the art update in Save and
        /// is reset by RefreshDialog.
        /// </summary>
        private bool ArtEdited { get; set; }

        #endregion

        /// <summary>
        /// Refresh the Dialog to the programs current information.
        /// </summary>
        /// <returns></returns>
        public bool RefreshDialog()
        {
            // Any exception is logged at debug level and reported as false, for example a null
            // Data or an IconSourcePath that is not an absolute URI. Values assigned before the
            // failing line keep their new state.
            try
            {
                ArtEdited = false;
                // Clearing the path keeps a previous pick from being saved. The setter is private,
                // so only this method and EditArt change it.
                ImagePath = null;
                BitmapImage bitmap = new BitmapImage();
                bitmap.UriSource = new Uri(Data.IconSourcePath);
                ImageSource = bitmap;
                Name = Data.Name;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<EditGameDetailsViewModel>(
                    "RefreshDialog. Exception:" + e.Message + e.InnerException, LogLevel.Debug);
                return false;
            }

            return true;
        }

        public async Task EditArt(object arg = null)
        {
            try
            {
                // A null or empty path from the picker leaves ArtEdited and ImagePath as they
                // were.
                var tuple = await GetService<IStoragePickerLoader>().GetImageFile();
                if (!String.IsNullOrEmpty(tuple.FilePath))
                {
                    ArtEdited = true;
                    ImagePath = tuple.FilePath;
                }

                BitmapImage bitmapImage = new BitmapImage();

                // ImagePath can still hold an earlier pick when this pick returned nothing. The
                // stream check keeps SetSource from getting null, and in that case the old preview
                // stays.
                if (!String.IsNullOrEmpty(ImagePath) && tuple.FileStream != null)
                {
                    bitmapImage.SetSource(tuple.FileStream);
                    ImageSource = bitmapImage;
                }

                await Task.CompletedTask;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<EditGameDetailsViewModel>(
                    "EditArt. Exception:" + e.Message + e.InnerException, LogLevel.Debug);
                await Task.CompletedTask;
            }
            
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                // The IsInitialized check keeps a repeated initialization from replacing command
                // instances the view may already be bound to.
                if (!IsInitialized)
                {
                    EditArtCommand = new AsyncCommand(EditArt);
                    SaveCommand = new AsyncCommand(Save);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>(
                    "OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException, LogLevel.Debug);
            }

            await Task.CompletedTask;

        }

        /// <summary>
        ///  Save Name Changes and Icon.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private async Task Save(object arg)
        {
            // Both helpers return an empty string on success and a translated error text on
            // failure. A non-empty resultMessage after both calls therefore means at least one
            // step failed.
            try
            {
                //Check if a save failed.
                string resultMessage = string.Empty;

                #region Save on Name Change
                //Relies on ProgramList to have updated listItem with new info as UpdateGameName of the program service references the programs list prog data.
                if (!Data.Name.Equals(Name, StringComparison.Ordinal))
                {
                    // The comparison is ordinal, so a case-only change such as "game" to "Game"
                    // counts as a rename.
                    resultMessage += await UpdateProgramNameAsync();
                }
                #endregion

                #region
                // The newline is appended only after a rename error, so a rename error followed by
                // an art error reads as two lines. When only the art step fails, the message
                // starts with its text.
                if (!string.IsNullOrEmpty(resultMessage))
                {
                    //Add spacer if required.
                    resultMessage += Environment.NewLine;
                }

                if (ArtEdited)
                {
                    resultMessage += await UpdateGameArtAsync();
                }
                #endregion

                if (!string.IsNullOrEmpty(resultMessage))
                {
                    await Dialogs.ShowMessage(resultMessage,
                        TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_Title).Text);
                }

                else
                {
                    await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.EditGameDetails_Success_Message),
                        TranslatedText.FromId(TranslationId.EditGameDetails_Success_Title));
                }

                // The change message is sent after either dialog, even when a step failed, so
                // subscribers are notified on every path that does not throw.
                ServiceLocator.GetService<GalaSoft.MvvmLight.Messaging.IMessenger>().Send(new ProgramsChangedMessage());
            }
            catch (Exception e)
            {
                // Reached only when something outside the helpers throws, such as a null Data or
                // Data.Name or a failing dialog call, since both helpers catch their own
                // exceptions. No change message is sent on this path.
                await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_Unknown),
                    TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_Title));
                LoggingServices.Instance.WriteLine<EditGameDetailsViewModel>(
                    "EditGameDetails - Save: " + e.Message + " " + e.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// To Update the Program Name.
        /// </summary>
        /// <returns></returns>
        private async Task<string> UpdateProgramNameAsync()
        {

            // An empty Name returns the empty-name text without calling the service. A false
            // result from UpdateGameName is turned into an exception, so the catch returns the
            // generic rename-failed text, the same as for any service exception.
            try
            {

                #region Handle Name Change

                //Input Validation
                if (!string.IsNullOrEmpty(Name))
                {
                    //Ok the name is different
                    if (!Data.Name.Equals(Name, StringComparison.Ordinal) && !string.IsNullOrEmpty(Name))
                    {
                        var svc = ServiceLocator.GetService<IProgramService>();
                        bool successfulRename = await svc.UpdateGameName(Data, Name);
                        if (!successfulRename)
                        {
                            //Notify the user.
                            throw new Exception();
                        }
                    }
                }

                else
                {
                    //No Need to Crash, notify the user
                    string errorOutput = await Task.FromResult(
                        TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_Rename_Empty).Text);
                    return errorOutput;

                }


                // An empty string tells Save the step succeeded, including when Name already
                // equals Data.Name.
                string successMsg = await Task.FromResult(string.Empty);
                return successMsg;
                #endregion

            }
            catch (Exception)
            {
                string errormsg = await Task.FromResult(
                    TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_Rename).Text);
                return errormsg;
            }
        }

        /// <summary>
        /// To Update the Game Art. Both in Database and the Assets folder.
        /// </summary>
        /// <returns></returns>
        private async Task<string> UpdateGameArtAsync()
        {
            // Any exception is caught below and turned into the save-art error text, so Save
            // always receives a string.
            try
            {
                #region Validate User Changed Art

                // The paths are compared ordinally. Picking the file that is already the icon does
                // nothing and counts as success.
                if (!Data.IconSourcePath.Equals(ImagePath, StringComparison.Ordinal))
                {
                    #endregion
                    #region Setup File Names

                    string path = ApplicationData.Current.LocalFolder.Path;

                    // Identifier is formatted with the invariant culture so the folder name does
                    // not depend on the user's culture. Example: identifier 42 gives
                    // <LocalFolder>\Games2\42\Assets.
                    string targetFileDir = Path.Combine(path, "Games2", Data.Identifier.ToString(global::System.Globalization.CultureInfo.InvariantCulture), "Assets");
                    // DirectoryInfo.Name yields the last path segment. For a picked
                    // C:\Pics\cover.png this is cover.png.
                    string targetFile = new DirectoryInfo(ImagePath).Name;
                    // Continuing the example, this gives <LocalFolder>\Games2\42\Assets\cover.png.
                    // This rooted path is the value written to the database.
                    string relativeImagePath = Path.Combine(targetFileDir, targetFile);

                    #endregion

                    #region Save to Local State and Database
                    // The condition below short-circuits. The database update runs first, and the
                    // file copy runs only if the update returned true. Either false result returns
                    // the save-art error. The current IconSourcePath is also passed to the copy
                    // call.
                    var svc = ServiceLocator.GetService<IProgramService>();

                    //First, Save to Database.
                    //Next, Save the Image into the game folder

                    //If Database Update failed, please don't save art.
                    if (!string.IsNullOrEmpty(ImagePath)
                        && await svc.UpdateGameArtInDatabase(Data, relativeImagePath)
                        && await svc.SaveCustomArtToLocalStateAsync(ImagePath, targetFileDir,
                            targetFile, Data.IconSourcePath))
                    {
                        //Everything Worked! 
                    }
                    else
                    {
                        string errorOutput = await Task.FromResult(
                            TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_SaveArt).Text);
                        return errorOutput;
                    }
                }

                #endregion

                // Reached when the art path is unchanged or when both the database and file steps
                // succeeded.
                string successMsg = await Task.FromResult(string.Empty);
                return successMsg;
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported with the same text as a false result, for
                // example a null IconSourcePath or a path DirectoryInfo rejects.
                LoggingServices.Instance.WriteLine<EditGameDetailsViewModel>(
                    "UpdateGameArtAsync - " + e.Message + e.InnerException,
                    LogLevel.Debug);
                string errorOutput = await Task.FromResult(
                    TranslatedText.FromId(TranslationId.EditGameDetails_FailedTo_SaveArt).Text);
                return errorOutput;
            }
        }

    }
}
