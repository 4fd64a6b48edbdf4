// Stand-in for the maker's device library wDevicePortable: payload (de)serialization, shared with stubs/DeviceSimulator.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace wDevicePortable.Driver
{
    /// <summary>
    /// Payloads of READ/WRITE frames: a request is {"Type": data class name, "Data": its public properties},
    /// an answer is the object's properties alone. Floats may be NaN; enums are numbers.
    /// </summary>
    public static class DevicePayload
    {
        public static readonly JsonSerializerOptions Options = new() { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

        public static byte[] Serialize(object data) => JsonSerializer.SerializeToUtf8Bytes(data, data.GetType(), Options);

        public static byte[] Request(object data) =>
            JsonSerializer.SerializeToUtf8Bytes(new JsonObject { ["Type"] = data.GetType().Name, ["Data"] = JsonSerializer.SerializeToNode(data, data.GetType(), Options) }, Options);

        /// <summary>Reads a request: the data object it carries, of the data class it names (null if no such class).</summary>
        public static object ParseRequest(byte[] payload)
        {
            var node = JsonNode.Parse(payload);
            var type = FindType((string)node["Type"]);
            return type == null ? null : node["Data"].Deserialize(type, Options);
        }

        /// <summary>The data class of this library with that name, or null.</summary>
        public static Type FindType(string name) => typeof(DevicePayload).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && t.IsClass && !t.IsAbstract);

        /// <summary>Fills target in place from an answer payload (every public settable property).</summary>
        public static void Populate(object target, byte[] payload)
        {
            var source = JsonSerializer.Deserialize(payload, target.GetType(), Options);
            foreach (var p in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.SetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0))
                p.SetValue(target, p.GetValue(source));
        }
    }
}
