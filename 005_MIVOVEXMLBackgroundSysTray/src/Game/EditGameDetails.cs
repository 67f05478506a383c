/*
 * Copies a game art file into a given folder through Windows.Storage: CopyFileToLocalFolderAsync
 * checks that the payload and both paths are present, then calls CopyFileAsync, whose true or
 * false becomes IsSuccess. Failures are logged rather than thrown.
 */
using ML.CommonLibrary.Model.Bridge;
using System;
using System.Drawing;
using System.Threading.Tasks;
using Windows.Storage;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.ML.BackgroundSysTray.Game
{
    public class EditGameDetails
    {
        //Copy the Image File to the given local folder
        public async Task<ChangeGameArtResult> CopyFileToLocalFolderAsync(ChangeGameArtPayload payload)
        {
            ChangeGameArtResult resultPayload = new ChangeGameArtResult();

            // If the payload or either path is null, nothing is copied and IsSuccess keeps
            // whatever the new result object starts with.
            if (payload != null && payload.SourcePath != null && payload.Directory != null)
            {
                resultPayload.IsSuccess = await CopyFileAsync(payload.Directory, payload.SourcePath).ConfigureAwait(false);
            }
            else
            {
                LoggingServices.Instance.WriteLine<EditGameDetails>("CopyFileToLocalFolderAsync - Request Payload error", LogLevel.Error, null);
            }
            var response = await Task.FromResult(resultPayload);
            return response;
        }

        public async Task<bool> CopyFileAsync(string payloadDir, string payloadFile)
        {
            try
            {
                var folder = await StorageFolder.GetFolderFromPathAsync(payloadDir);
                var file = await StorageFile.GetFileFromPathAsync(payloadFile);
                // ReplaceExisting overwrites a same-named file in the target folder, so copying
                // the same art twice still succeeds; the copy keeps the source file name.
                var response = await file.CopyAsync(folder, file.Name, NameCollisionOption.ReplaceExisting);
                if (response != null)
                {
                    return true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<EditGameDetails>("CopyFileAsync - CopyAsync failed.", LogLevel.Error, null);
                }
            }
            catch (Exception)
            {
                // Any exception, such as a path that does not resolve, is logged here and reported
                // as false.
                LoggingServices.Instance.WriteLine<EditGameDetails>("CopyFileAsync - Request Payload error", LogLevel.Error, null);
            }
            return false;
        }
    }
}
