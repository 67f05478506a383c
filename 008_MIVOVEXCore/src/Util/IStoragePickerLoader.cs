/*
 * Declares file helpers: picking a program by file types, getting images as streams or as
 * name-and-stream pairs, getting video paths, listing a folder's files as string pairs, removing
 * files and playing video in a MediaElement.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ML.CommonLibrary.Util;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Controls;

namespace MIVOVEX.Core.Util
{
    public interface IStoragePickerLoader
    {
        Task<string> ManualAddProgram(string[] fileTypes);

        Task<IRandomAccessStream> GetImageFileStream();

        Task<CustomTuple<string, IRandomAccessStream>> GetImageFile();

        Task<string> GetVideoFileStream();

        Task<Dictionary<string, string>> GetFiles(string folder);

        Task RemoveFile(string path);

        Task<bool> ManualLaunchVideo();

        Task<bool> PlayVideo(MediaElement mdeiaControl);

        Task<string> GetFilePath();
    }
}
