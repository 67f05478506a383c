// Stand-in for Windows.Storage.ApplicationData (WinRT): the app's local folder under the user's
// local data folder, and its local settings kept in a file there, so every process of the app
// reads and writes the same values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        private static ApplicationData _current;

        public static ApplicationData Current => _current ?? (_current = new ApplicationData());

        public StorageFolder LocalFolder
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MIVOVEX", "LocalState");
                Directory.CreateDirectory(path);
                return new StorageFolder(path);
            }
        }

        public ApplicationDataContainer LocalSettings => new ApplicationDataContainer(Path.Combine(LocalFolder.Path, "settings.dat"));
    }

    public sealed partial class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }

        public string Path { get; }
    }

    public sealed class ApplicationDataContainer
    {
        internal ApplicationDataContainer(string file) { Values = new ApplicationDataContainerSettings(file); }

        public ApplicationDataContainerSettings Values { get; }
    }

    /// <summary>Values are read from the file on each call and written back on each change; one "key\tvalue" line each.</summary>
    public sealed class ApplicationDataContainerSettings
    {
        private readonly string _file;

        internal ApplicationDataContainerSettings(string file) { _file = file; }

        public bool TryGetValue(string key, out object value)
        {
            var found = Load().TryGetValue(key, out var text);
            value = text;
            return found;
        }

        public object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set
            {
                var values = Load();
                values[key] = value?.ToString();
                File.WriteAllLines(_file, values.Select(x => x.Key + "\t" + x.Value));
            }
        }

        private Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(_file))
            {
                foreach (var line in File.ReadAllLines(_file))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0) { values[line.Substring(0, tab)] = line.Substring(tab + 1); }
                }
            }
            return values;
        }
    }
}
