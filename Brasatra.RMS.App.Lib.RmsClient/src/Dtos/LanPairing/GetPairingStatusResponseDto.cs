/*
 * Response to GetStatus: status text, a Timeout timestamp and, when present, the device
 * configuration as Config. It does not derive from BaseResultDto but declares the same Status and
 * Message fields itself.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class GetPairingStatusResponseDto
    {
        public string? Status { get; set; }
        public string? Message { get; set; }
        /// <summary>
        /// Read from a JSON date string; System.Text.Json expects ISO 8601 form, and any other form
        /// makes the read throw.
        /// </summary>
        public DateTime Timeout { get; set; }
        public DeviceInfoDto? Config { get; set; }


        public class DeviceInfoDto
        {
            public int ID { get; set; }
            public int Typ { get; set; }
            public string? TypName { get; set; }
            public string? Status { get; set; }
            public string? Name { get; set; }
            /// <summary>
            /// A string here, although the requests send the serial as a number.
            /// </summary>
            public string? Serial { get; set; }
            public bool Disabled { get; set; }
            /// <summary>
            /// RfAddress, NetId and Channel are nullable, so a JSON null stays null instead of
            /// becoming 0.
            /// </summary>
            public int? RfAddress { get; set; }
            public int Intervall { get; set; }
            public int Group { get; set; }
            public bool MeasurepointsFixed { get; set; }
            public int DisplayLines { get; set; }
            public string? Location { get; set; }
            public string? Owner { get; set; }
            public int? NetId { get; set; }
            public int? Channel { get; set; }
            /// <summary>
            /// Both lists start empty and are non-null unless the JSON sets them to null.
            /// </summary>
            public ICollection<MpTypIndexDto> Measurepoints { get; set; } = new List<MpTypIndexDto>();
            public List<int> UsedAdresses { get; set; } = new List<int>();


            public class MpTypIndexDto
            {
                public int MpTyp { get; set; }
                public int Index { get; set; }
            }
        }
    }
}
