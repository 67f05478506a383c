// Stand-in for Windows.Storage StorageFolder and StorageFile (WinRT): folders and files of this
// machine's file system, looked up by path.
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
    public enum NameCollisionOption
    {
        ReplaceExisting = 1
    }

    public sealed partial class StorageFolder
    {
        /// <summary>Throws FileNotFoundException when there is no such folder.</summary>
        public static Task<StorageFolder> GetFolderFromPathAsync(string path)
        {
            if (!Directory.Exists(path))
            {
                throw new FileNotFoundException("No such folder.", path);
            }
            return Task.FromResult(new StorageFolder(global::System.IO.Path.GetFullPath(path)));
        }
    }

    public sealed partial class StorageFile
    {
        private readonly string _path;

        private StorageFile(string path) { _path = path; }

        public string Name => global::System.IO.Path.GetFileName(_path);

        public string Path => _path;

        /// <summary>Throws FileNotFoundException when there is no such file.</summary>
        public static Task<StorageFile> GetFileFromPathAsync(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No such file.", path);
            }
            return Task.FromResult(new StorageFile(global::System.IO.Path.GetFullPath(path)));
        }

        /// <summary>Copies the file into the folder; an existing file of that name is replaced only with ReplaceExisting.</summary>
        public Task<StorageFile> CopyAsync(StorageFolder destinationFolder, string desiredNewName, NameCollisionOption option)
        {
            var target = global::System.IO.Path.Combine(destinationFolder.Path, desiredNewName);
            File.Copy(_path, target, option == NameCollisionOption.ReplaceExisting);
            return Task.FromResult(new StorageFile(target));
        }
    }
}
