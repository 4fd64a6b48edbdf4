/*
 * One table row holds the type-name hash as its primary key and the object's JSON.
 */
using SQLite;

namespace Brasatra.RMS.App.Lib.ConfigurationStore.Model
{
    public class ConfigurationStoreEntry
    {
        [PrimaryKey]
        public int ObjectTypeHash { get; set; }
        [MaxLength(int.MaxValue)]
        public string Data { get; set; }
    }
}
