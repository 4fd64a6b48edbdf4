/*
 * Stores configuration objects as JSON rows in a SQLite table, one row per class, keyed by a
 * 32-bit hash of the type's full name. On write, the object is copied first. Every string property
 * marked with SecretStringAttribute is moved from the copy into platform secure storage and nulled
 * there, so the JSON never holds it. On read, the row is deserialized and the same property tree
 * is walked to put the secrets back. Exceptions are swallowed and reported through HasReadError
 * and HasWriteError.
 */
using Brasatra.RMS.App.Lib.ConfigurationStore.Attributes;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.ConfigurationStore.Internal;
using Brasatra.RMS.App.Lib.ConfigurationStore.Model;
using System.Collections;
using System.IO.Hashing;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace Brasatra.RMS.App.Lib.ConfigurationStore
{
    internal class ConfigurationStore : IConfigurationStore
    {
        private readonly Microsoft.Maui.Storage.ISecureStorage _secureStorage;
        private readonly SQLite.SQLiteAsyncConnection _connection;
        /// <summary>
        /// Taking the initializer makes the container run Initializer's constructor, which creates
        /// the table, before this connection opens the same file. With no secureStorage, secret
        /// strings are neither stripped nor restored and go into the JSON unchanged.
        /// </summary>
        public ConfigurationStore(IInitializer initializer, Microsoft.Maui.Storage.ISecureStorage secureStorage = null)
        {
            _connection = new SQLite.SQLiteAsyncConnection(Initializer.DbPath, Initializer.Flags);
            _secureStorage = secureStorage;
        }

        public bool HasReadError { get; set; }
        public bool HasWriteError { get; set; }
        public event EventHandler<Type> ConfigurationChanged;

        /// <summary>
        /// A missing row returns defaultIfNotFound and leaves HasReadError as it was. Any exception
        /// from the query, deserialization or secure storage sets HasReadError and also returns
        /// defaultIfNotFound.
        /// </summary>
        public async Task<T?> ReadConfigurationObject<T>(T? defaultIfNotFound = null)
            where T : class
        {
            try
            {
                int key = GetTKey<T>();
                var entry = await _connection.Table<ConfigurationStoreEntry>().FirstOrDefaultAsync(e => e.ObjectTypeHash == key);
                if (entry == null)
                {
                    return defaultIfNotFound;
                }

                var configurationObject = JsonSerializer.Deserialize<T>(entry.Data);
                await LoadSecureStrings(configurationObject);
                HasReadError = false;
                return configurationObject;
            }
            catch (Exception)
            {
                HasReadError = true;
                return defaultIfNotFound;
            }
        }

        /// <summary>
        /// The type hash is the primary key, so this replaces any earlier row for T.
        /// ConfigurationChanged carries typeof(T) and fires only after the row is stored; an
        /// exception thrown by a handler also sets HasWriteError.
        /// </summary>
        public async Task WriteConfigurationObject<T>(T configurationObject)
            where T : class
        {
            try
            {
                var entry = new ConfigurationStoreEntry()
                {
                    ObjectTypeHash = GetTKey<T>(),
                    Data = JsonSerializer.Serialize(await SaveSecureStrings<T>(configurationObject))
                };

                await _connection.InsertOrReplaceAsync(entry);
                ConfigurationChanged?.Invoke(this, typeof(T));
                HasWriteError = false;
            }
            catch (Exception)
            {
                HasWriteError = true;
            }
        }

        private async Task LoadSecureStrings<T>(T configurationObject)
            where T : class
        {
            if (_secureStorage == null) { return; }
            await LoadSecureStringForObject(configurationObject, configurationObject.GetType().Name);
        }

        private async Task<T> SaveSecureStrings<T>(T configurationObject)
            where T : class
        {
            if (_secureStorage == null) { return configurationObject; }
            // The JSON round trip gives a separate copy to strip, so the caller's object keeps its
            // secrets after the write.
            T toSafeObject = JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(configurationObject));
            await SaveSecureStringForObject(toSafeObject, toSafeObject.GetType().Name);

            return toSafeObject;
        }

        private async Task LoadSecureStringForObject(object obj, string nameChain)
        {
            await TraversePropertyTreeForSecureString(obj, nameChain,
                async (key, propObj, prop) =>
                {
                    // Assigns whatever secure storage returns, so a secret with no stored entry
                    // becomes null.
                    var value = await _secureStorage.GetAsync(key);
                    prop.SetValue(propObj, value);
                });
        }

        private async Task SaveSecureStringForObject(object obj, string nameChain)
        {
            await TraversePropertyTreeForSecureString(obj, nameChain,
                async (key, propObj, prop) =>
                {
                    var value = (string)prop.GetValue(propObj);
                    // Always clear the string so that it is never serialized in the normal store.
                    prop.SetValue(propObj, null);

                    // A blank value removes the entry, so a later load sets the property to null
                    // rather than to whitespace.
                    if (!String.IsNullOrWhiteSpace(value))
                    {
                        await _secureStorage.SetAsync(key, value);
                    }
                    else
                    {
                        _secureStorage.Remove(key);
                    }
                });
        }

        /// <summary>
        /// Walks public instance properties depth first and calls secureStringAction for each
        /// string property marked as secret. The key comes from the dotted path of property names
        /// and collection indices. For example, a Password secret on the element at index 1 of a
        /// Settings object's Servers list gets the path Settings.Servers.1.Password, and the key is
        /// SS- followed by that path's hash. Renaming a property or reordering a list therefore
        /// changes the keys.
        /// </summary>
        private static async Task TraversePropertyTreeForSecureString(object obj, string nameChain, Func<string, object, PropertyInfo, Task> secureStringAction)
        {

            var type = obj.GetType();

            if (typeof(IEnumerable).IsAssignableFrom(type))
            {

                // Only a collection passed in directly adds its first generic argument's name, so
                // a root List<Server> gives List`1.Server.0.
                if (type.IsGenericType)
                {
                    nameChain = $"{nameChain}.{type.GenericTypeArguments[0].Name}";
                }

                var enumerable = (IEnumerable)obj;
                int i = 0;
                foreach (var item in enumerable)
                {
                    // A null element is skipped but still uses up an index, so later elements keep
                    // their positions in the keys.
                    if (item is not null)
                    {
                        await TraversePropertyTreeForSecureString(item, $"{nameChain}.{i}", secureStringAction);
                    }
                    i++;
                }

                return;
            }

            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in properties)
            {
                // String is tested first because it is also IEnumerable and would otherwise be
                // walked.
                var isString = prop.PropertyType == typeof(string);
                var isSecretString = isString && prop.CustomAttributes.Any(a => a.AttributeType == typeof(SecretStringAttribute));

                // If (prop == typeof(string)) && Is marked as a secret string -> process.
                // If it is an IEnumerable -> traverse all items. Regardless of if it has the attribute in case the elements are just objects.
                // Else try to traverse it as a normal object.
                if (isString)
                {
                    if (isSecretString)
                    {
                        var fullName = nameChain + "." + prop.Name;
                        var key = $"SS-{GetKey(fullName)}";
                        await secureStringAction(key, obj, prop);
                    }
                }
                else if (typeof(IEnumerable).IsAssignableFrom(prop.PropertyType))
                {
                    var enumerableObj = prop.GetValue(obj);
                    if (enumerableObj != null)
                    {
                        // if the property is a collection keep track of the index for the key
                        IEnumerable innerEnumerable = (IEnumerable)enumerableObj;
                        int i = 0;
                        foreach (var objInList in innerEnumerable)
                        {
                            if (objInList is not null)
                            {
                                var listKey = $"{nameChain}.{prop.Name}.{i}";
                                await TraversePropertyTreeForSecureString(objInList, listKey, secureStringAction);
                            }
                            i++;
                        }
                    }
                }
                else
                {
                    var anonObj = prop.GetValue(obj);
                    // Value types such as ints, enums and structs are not descended into.
                    if (anonObj != null && !anonObj.GetType().IsValueType)
                    {
                        string updatedNameChain = nameChain + "." + prop.Name;
                        await TraversePropertyTreeForSecureString(anonObj, updatedNameChain, secureStringAction);
                    }
                }
            }
        }

        /// <summary>
        /// Renaming or moving the type changes this key, so its earlier row is no longer found.
        /// </summary>
        private static int GetTKey<T>() => GetKey(typeof(T).FullName);

        private static int GetKey(string? name)
        {
            // XxHash32 yields four bytes, which BitConverter reads as an int in the machine's byte
            // order.
            return BitConverter.ToInt32(XxHash32.Hash(Encoding.UTF8.GetBytes(name)));
        }
    }
}
