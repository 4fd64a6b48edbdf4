using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.ConfigurationStore.Model;
using SQLite;

namespace Brasatra.RMS.App.Lib.ConfigurationStore.Internal
{
    internal class Initializer : IInitializer
    {
        /// <summary>
        /// The file name comes from the store's full type name, so renaming that type starts with a
        /// new, empty database.
        /// </summary>
        public static readonly string DbPath = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, string.Concat(typeof(ConfigurationStore).FullName, ".db"));
        public const SQLiteOpenFlags Flags =
            // open the database in read/write mode
            SQLiteOpenFlags.ReadWrite |
            // if the database doesn't exist, create it
            SQLiteOpenFlags.Create |
            // enable multi-threaded database access
            SQLiteOpenFlags.SharedCache;

        /// <summary>
        /// The database file is created when this class is constructed, before any store opens a
        /// connection.
        /// </summary>
        public Initializer()
        {
            try
            {
                InitDb();
            }
            catch (SQLiteException e)
            {
                // A file that is not a database is deleted and created again once, which loses all
                // stored settings. Other errors are swallowed, so the table may be missing.
                if (e.Result == SQLite3.Result.NonDBFile && DeleteDbFile())
                {
                    // We try one time more in case the database has to be fetched from source again if the file was corrupted.
                    InitDb();
                }
            }
        }

        private static void InitDb()
        {
            using var db = new SQLiteConnection(DbPath, Flags);
            db.CreateTable<ConfigurationStoreEntry>();
        }

        private static bool DeleteDbFile()
        {
            try
            {
                File.Delete(DbPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
