/*
 * Request for the "AddDevice" command, which submits a device configuration for a LAN pairing. The
 * top-level Serial and PairingId identify the pairing, with the same fields and types as the
 * GetStatus request. NewDevice carries the configuration, its measurepoints with warning and alarm
 * limits, and the MpOut list. NewDevice may be null; its two collections start empty.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class AddDeviceRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "AddDevice";

        public uint Serial { get; set; }
        public int PairingId { get; set; }

        public DeviceConfigDto? NewDevice { get; set; }

        public class DeviceConfigDto
        {
            public int InitId { get; set; }
            public int PairingId { get; set; }

            /// <summary>
            /// Typed int here, while the outer request uses uint, so a serial above int.MaxValue
            /// fits the outer field but not this one.
            /// </summary>
            public int Serial { get; set; }
            public bool IsRf { get; set; }
            public int GroupId { get; set; }

            public int Type { get; set; }

            public string? Name { get; set; }
            public int GatewayId { get; set; }

            public int Interval { get; set; }
            public int Channel { get; set; }
            public int NetId { get; set; }
            public int Address { get; set; }
            /// <summary>
            /// Starts as an empty HashSet; these entries are classes without value equality, so two
            /// entries with equal values both stay in the set.
            /// </summary>
            public ICollection<MeasurepointConfigDto> Measurepoints { get; set; } = new HashSet<MeasurepointConfigDto>();
            /// <summary>
            /// A HashSet of ints, so adding the same value twice keeps a single entry.
            /// </summary>
            public ICollection<int> MpOut { get; set; } = new HashSet<int>();


            public class MeasurepointConfigDto
            {
                public int Typ { get; set; }
                public string? Name { get; set; }
                public string? Unit { get; set; }
                public int Index { get; set; }
                public int AlarmSchemaId { get; set; }
                public AlarmSetup? Warning { get; set; }
                public AlarmSetup? Alarm { get; set; }
            }

            public class AlarmSetup
            {
                public bool Enable { get; set; }
                /// <summary>
                /// Nullable limits are written as JSON null when unset, while Hysterese is never
                /// null and defaults to 0.
                /// </summary>
                public float? LowLimit { get; set; }
                public float? HighLimit { get; set; }
                public float Hysterese { get; set; }
            }
        }
    }
}
