using LiteDB;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Game;
using System.IO;
using System.Threading;

namespace MIVOVEX.DataAccessLibrary
{
    /// <summary>
    /// The store's connection, which every <c>new LiteDatabase(...)</c> in this namespace opens.
    /// LiteDB's shared connection keeps the users of the file apart with a named mutex, which under
    /// Mono does not span processes; so while any connection of this process is open, the process
    /// also holds a lock on the store's ".lock" file (FileStream.Lock, which other processes see),
    /// and the tray and the front end take turns.
    /// </summary>
    internal class LiteDatabase : LiteDB.LiteDatabase
    {
        private static readonly object _gate = new object();
        private static FileStream _lockFile;
        private static int _users;
        private bool _released;

        // LiteDB 5.0.21's shared BsonMapper lists a type before it has mapped the type's members, so
        // a table's first uses on two threads at once can find none: the tables are mapped first.
        static LiteDatabase()
        {
            foreach (var table in new[] { typeof(PreferencesTable), typeof(HotKeyTable), typeof(CaptureSettingsTable), typeof(DisplayColorTable), typeof(VideoSettingsTable),
                typeof(ProgramTable), typeof(ProgramProfileTable), typeof(ProgramGraphicsAssetsTable), typeof(UpdateModel), typeof(TELVIRIXConfigurationTable),
                typeof(TELVIRIXGameTable), typeof(TELVIRIXGameInfoModel), typeof(TELVIRIXVersionModel) })
                BsonMapper.Global.ToDocument(table, System.Activator.CreateInstance(table));
        }

        public LiteDatabase(ConnectionString connectionString) : base(Enter(connectionString))
        {
        }

        private static ConnectionString Enter(ConnectionString connectionString)
        {
            lock (_gate)
            {
                if (_users == 0)
                {
                    var lockFile = new FileStream(connectionString.Filename + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    while (true)
                    {
                        try
                        {
                            lockFile.Lock(0, 1);
                            break;
                        }
                        catch (IOException)
                        {
                            // Held by the other process.
                            Thread.Sleep(10);
                        }
                    }
                    _lockFile = lockFile;
                }
                _users++;
            }
            return connectionString;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            lock (_gate)
            {
                if (!_released && --_users == 0)
                {
                    _lockFile.Dispose();
                }
                _released = true;
            }
        }
    }
}
