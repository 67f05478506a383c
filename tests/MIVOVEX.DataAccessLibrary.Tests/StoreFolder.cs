using System;
using System.IO;
using LiteDB;
using MIVOVEX.DataAccessLibrary;
using Xunit;
using Windows.Storage;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MIVOVEX.DataAccessLibrary.Tests
{
    /// <summary>Each test gets its own local data folder, so its own store and settings.</summary>
    public abstract class StoreFolder : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "mivovex-store-" + Guid.NewGuid().ToString("N"));

        protected StoreFolder()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            LocalFolder = ApplicationData.Current.LocalFolder.Path;
        }

        protected string LocalFolder { get; }

        public void Dispose() => Directory.Delete(_home, true);

        /// <summary>Opens the store file itself, with the connection the store uses.</summary>
        protected static LiteDatabase OpenStore() => new LiteDatabase(new DataAccess().GetConnectionStringAsync().GetAwaiter().GetResult());
    }
}
