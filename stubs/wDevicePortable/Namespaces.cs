// Stand-in for the maker's device library wDevicePortable: namespaces the app imports but takes nothing from.
// A namespace only exists in an assembly through a type, hence one empty internal marker per namespace.
namespace wDevicePortable { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.Communication { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.Device { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.Formula { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.Modbus { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.Overview { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.TLVCommand { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.USBInterface { internal static class NamespaceMarker { } }
namespace wDevicePortable.Driver.View { internal static class NamespaceMarker { } }
