/*
 * Shows single-selection file and folder pickers and turns the pick into a path, a read stream, a
 * copied file name or started playback. Every file pick goes through Pick with a start location
 * and a list of extensions, and a cancelled pick comes back null, which each caller checks before
 * using the file. GetFiles, RemoveFile and ManualLaunchVideo throw NotSupportedException as soon
 * as they are called, before any task exists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ML.CommonLibrary.Util;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Controls;

namespace MIVOVEX.Core.Util
{
    /// <summary>
    /// The file and folder pickers: an image, a video (copied into the app's Videos folder), a
    /// video to play, a folder. A cancelled pick gives null (or false).
    /// </summary>
    public class StoragePickerLoader : IStoragePickerLoader
    {
        private static readonly string[] ImageTypes = { ".jpg", ".jpeg", ".png", ".bmp" };
        private static readonly string[] VideoTypes = { ".mp4", ".wmv", ".avi", ".mkv" };

        /// <summary>
        /// Takes only the stream from GetImageFile, so a cancelled pick yields null.
        /// </summary>
        public async Task<IRandomAccessStream> GetImageFileStream() => (await GetImageFile()).FileStream;

        public async Task<CustomTuple<string, IRandomAccessStream>> GetImageFile()
        {
            var file = await Pick(PickerLocationId.PicturesLibrary, ImageTypes);
            // A cancelled pick gives a tuple of two nulls; otherwise the stream is opened for
            // reading and handed to the caller to dispose.
            return new CustomTuple<string, IRandomAccessStream>(file?.Path, file == null ? null : await file.OpenReadAsync());
        }

        public async Task<string> GetVideoFileStream()
        {
            var file = await Pick(PickerLocationId.VideosLibrary, VideoTypes);
            if (file == null)
            {
                return null;
            }
            // CreateDirectory does nothing when the Videos folder already exists, so repeated
            // imports reuse it.
            var videos = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Path, "Videos"));
            await file.CopyAsync(await StorageFolder.GetFolderFromPathAsync(videos.FullName), file.Name, NameCollisionOption.ReplaceExisting);
            // Returns only the name, not the path; an earlier copy with the same name was
            // replaced, so the name maps to one file in the Videos folder.
            return file.Name;
        }

        public async Task<bool> PlayVideo(MediaElement mdeiaControl)
        {
            var file = await Pick(PickerLocationId.VideosLibrary, VideoTypes);
            if (file == null)
            {
                return false;
            }
            // The MIME type comes from the extension, for example clip.mkv gives video/mkv.
            mdeiaControl.SetSource(await file.OpenReadAsync(), "video/" + System.IO.Path.GetExtension(file.Name).TrimStart('.'));
            mdeiaControl.Play();
            return true;
        }

        public async Task<string> GetFilePath()
        {
            var picker = new FolderPicker { SuggestedStartLocation = PickerLocationId.VideosLibrary };
            // A FolderPicker needs at least one filter entry before it can be shown; * admits any
            // folder.
            picker.FileTypeFilter.Add("*");
            return (await picker.PickSingleFolderAsync())?.Path;
        }

        public async Task<string> ManualAddProgram(string[] fileTypes) => (await Pick(PickerLocationId.DocumentsLibrary, fileTypes))?.Path;

        public Task<Dictionary<string, string>> GetFiles(string folder) => throw new NotSupportedException();

        public Task RemoveFile(string path) => throw new NotSupportedException();

        public Task<bool> ManualLaunchVideo() => throw new NotSupportedException();

        private static Task<StorageFile> Pick(PickerLocationId location, string[] types)
        {
            var picker = new FileOpenPicker { SuggestedStartLocation = location };
            foreach (var type in types)
            {
                picker.FileTypeFilter.Add(type);
            }
            // Resolves to null when the user cancels.
            return picker.PickSingleFileAsync();
        }
    }
}
