// Stand-in for the maker's device library wDevicePortable: UDP discovery answers, addresses and the
// platform hooks 013 (wDeviceWin) fills in.
using System.Text.Json;
using System.Text.Json.Serialization;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Model;
using wDevicePortable.PlattformImplementations;

namespace wDevicePortable.Model
{
    /// <summary>An IPv4 address (serialized as its dotted text).</summary>
    [JsonConverter(typeof(IPAddressJsonConverter))]
    public class IPAddress
    {
        private readonly byte[] _bytes;
        public static readonly IPAddress Any = new([0, 0, 0, 0]);
        public IPAddress(byte[] address) => _bytes = (byte[])address.Clone();
        public byte[] GetAddressBytes() => (byte[])_bytes.Clone();
        public static IPAddress Parse(string s) => new(System.Net.IPAddress.Parse(s).GetAddressBytes());
        public override string ToString() => string.Join('.', _bytes);
    }

    /// <summary>A MAC address (serialized as hex text).</summary>
    [JsonConverter(typeof(PhysicalAddressJsonConverter))]
    public class PhysicalAddress
    {
        private readonly byte[] _bytes;
        public static readonly PhysicalAddress None = new();
        public PhysicalAddress() : this([]) { }
        public PhysicalAddress(byte[] address) => _bytes = (byte[])address.Clone();
        public byte[] GetAddressBytes() => (byte[])_bytes.Clone();
    }

    internal class IPAddressJsonConverter : JsonConverter<IPAddress>
    {
        public override IPAddress Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => IPAddress.Parse(reader.GetString());
        public override void Write(Utf8JsonWriter writer, IPAddress value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString());
    }

    internal class PhysicalAddressJsonConverter : JsonConverter<PhysicalAddress>
    {
        public override PhysicalAddress Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => new(Convert.FromHexString(reader.GetString()));
        public override void Write(Utf8JsonWriter writer, PhysicalAddress value, JsonSerializerOptions options) => writer.WriteStringValue(Convert.ToHexString(value.GetAddressBytes()));
    }
}

namespace wDevicePortable.Driver
{
    /// <summary>
    /// A device's answer to DISCOVER. Body layout (26 bytes, also the CONFIG payload): IP, SubnetMask, Gateway,
    /// PrimaryDNS, SecondaryDNS (4 bytes each), DHCP (1), Serial (4, big-endian), DeviceID (1).
    /// The V2 answer (29 bytes) appends 3 bytes that are not read.
    /// </summary>
    public class UdpDiscoveryAnswer
    {
        public IPAddress IP { get; set; } = IPAddress.Any;
        public IPAddress SubnetMask { get; set; } = IPAddress.Any;
        public IPAddress Gateway { get; set; } = IPAddress.Any;
        public IPAddress PrimaryDNS { get; set; } = IPAddress.Any;
        public IPAddress SecondaryDNS { get; set; } = IPAddress.Any;
        public bool DHCP { get; set; }
        public uint Serial { get; set; }
        public DeviceType DeviceID { get; set; }
        /// <summary>The local address the answer came in on (set by the receiver).</summary>
        public IPAddress LocalInterfaceAddres { get; set; }

        public void DeserializeReadAnswer(byte[] data)
        {
            IPAddress At(int i) => new(data[i..(i + 4)]);
            (IP, SubnetMask, Gateway, PrimaryDNS, SecondaryDNS) = (At(0), At(4), At(8), At(12), At(16));
            DHCP = data[20] != 0;
            Serial = System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(21));
            DeviceID = (DeviceType)data[25];
        }

        public void DeserializeReadAnswerV2(byte[] data) => DeserializeReadAnswer(data[..26]);

        public byte[] SerializeWriteParameter()
        {
            var data = new byte[26];
            foreach (var (ip, i) in new[] { (IP, 0), (SubnetMask, 4), (Gateway, 8), (PrimaryDNS, 12), (SecondaryDNS, 16) })
                ip.GetAddressBytes().CopyTo(data, i);
            data[20] = (byte)(DHCP ? 1 : 0);
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(21), Serial);
            data[25] = (byte)DeviceID;
            return data;
        }
    }

    /// <summary>Discovery through the platform's OSImpl.UdpDiscovery.</summary>
    public static class UdpDiscovery
    {
        public static List<UdpDiscoveryAnswer> Discover(bool bindClient) => OSImpl.UdpDiscovery.Discover(bindClient);
        public static void WriteConfig(UdpDiscoveryAnswer cfg, bool bindClient) => OSImpl.UdpDiscovery.WriteConfig(cfg, bindClient);
    }
}

namespace wDevicePortable.PlattformImplementations
{
    public interface IFile
    {
        bool Exists(string file);
        byte[] ReadAllBytes(string file);
        string ReadAllText(string file);
        void WriteAllBytes(string file, byte[] data);
    }

    public interface IXmlSerialization
    {
        byte[] XMLSerialize(bool compress, object obj);
        T XMLDeSerialize<T>(bool decompress, byte[] data) where T : class;
        object XMLDeSerialize(bool decompress, byte[] data, Type t);
        T XMLCloneObject<T>(T src) where T : class;
        byte[] Compress(byte[] data);
        byte[] Decompress(byte[] data);
    }

    public interface IUdpDiscovery
    {
        List<wDevicePortable.Driver.UdpDiscoveryAnswer> Discover(bool bindClient = true);
        List<wDevicePortable.Driver.UdpDiscoveryAnswer> Discover(int sendTimeout, int receiveTimeout, bool bindClient = true);
        List<wDevicePortable.Driver.UdpDiscoveryAnswer> DiscoverOnSpecificInterfaceIp(IPAddress interfaceAddr, bool bindClient = true);
        void WriteConfig(wDevicePortable.Driver.UdpDiscoveryAnswer cfg, bool bindClient = true);
    }

    /// <summary>Platform implementations, set once at start (013: OSInit.InitWindows).</summary>
    public static class OSImpl
    {
        public static IFile File { get; set; }
        public static IXmlSerialization XMLSerialization { get; set; }
        public static IUdpDiscovery UdpDiscovery { get; set; }
    }
}
