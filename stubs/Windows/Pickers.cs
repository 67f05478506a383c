// Stand-in for Windows.Storage.Pickers (UWP) and a file's read stream: no one picks here, so a
// picker answers with the path that the environment variable FILEPICKER_PATH names (unset or
// empty: the pick is cancelled, null); a file opens as a read stream of its bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Storage.Pickers
{
    public enum PickerLocationId
    {
        DocumentsLibrary = 0,
        PicturesLibrary = 6,
        VideosLibrary = 7
    }

    public sealed class FileOpenPicker
    {
        public IList<string> FileTypeFilter { get; } = new List<string>();

        public PickerLocationId SuggestedStartLocation { get; set; }

        public async Task<StorageFile> PickSingleFileAsync()
        {
            var path = Environment.GetEnvironmentVariable("FILEPICKER_PATH");
            return string.IsNullOrEmpty(path) ? null : await StorageFile.GetFileFromPathAsync(path);
        }
    }

    public sealed class FolderPicker
    {
        public IList<string> FileTypeFilter { get; } = new List<string>();

        public PickerLocationId SuggestedStartLocation { get; set; }

        public async Task<StorageFolder> PickSingleFolderAsync()
        {
            var path = Environment.GetEnvironmentVariable("FILEPICKER_PATH");
            return string.IsNullOrEmpty(path) || !Directory.Exists(path) ? null : await StorageFolder.GetFolderFromPathAsync(path);
        }
    }
}

namespace Windows.Storage
{
    public sealed partial class StorageFile
    {
        public Task<IRandomAccessStream> OpenReadAsync() => Task.FromResult<IRandomAccessStream>(new FileRandomAccessStream(File.OpenRead(Path)));
    }

    internal sealed class FileRandomAccessStream : IRandomAccessStream, IInputStream, IStreamSource
    {
        internal FileRandomAccessStream(Stream stream) { Stream = stream; }

        public Stream Stream { get; }

        public void Dispose() => Stream.Dispose();
    }
}
