// Stand-in for the maker's device library wDevicePortable: the RoModbus frame, shared by the app and stubs/DeviceSimulator.
//
// Protocol of this stand-in. A message is one or more frames; frame = 11-byte header + segment (<= MaxSegment bytes):
//   [0-1] transaction id (big-endian; the answer repeats the request's)   [2-3] frames still following this one (0 = last)
//   [4-5] segment length   [6] unit id 0xFF   [7] function code (ModbusFunc)   [8] status (Status; 0 in requests)
//   [9-10] CRC-16/Modbus, low byte first, over header bytes 0-8 and the segment.
// Functions (payloads built by DevicePayload, System.Text.Json):
//   READ  0x41  request {"Type":"<data class name>","Data":{public properties of the app's object}} (e.g. LogData From/To,
//               AdjustInfoGeneric Index); answer payload = DevicePayload.Serialize(object as filled by the device).
//   WRITE 0x42  request as READ with the values to write; answer payload empty. Firmware images (FirmwareUpdateData)
//               and long logs simply span many frames; the app reports progress per frame.
//   DISCOVER 0x64  UDP to port 502, empty payload; answer payload = 26 bytes, UdpDiscoveryAnswer.SerializeWriteParameter().
//   CONFIG   0x65  UDP to port 502, payload = SerializeWriteParameter() of the edited answer (same 26-byte layout); no answer.
// An answer's status is Ok, UnknownType for a data class the device lacks, or Error. The app itself reports
// ConnectionFailed (port does not open), TimeOut (no whole answer within Timeout ms) and CheckSumErr (CRC mismatch).
namespace wDevicePortable.PortDriver
{
    public class RoModbusProtocoll
    {
        /// <summary>Result of every device read/write; Ok, OK, NoError and Valid all mean success (0).</summary>
        public enum Status : byte
        {
            Ok = 0, OK = Ok, NoError = Ok, Valid = Ok,
            Error = 1, TimeOut = 2, Timeout = TimeOut, CheckSumErr = 3, ConnectionFailed = 4, UnknownType = 5,
            ErrorDeviceNotConfigured = 6, ErrorFirmwareSetup = 7, ErrorStatedUpload = 8,
        }

        /// <summary>Only named by <c>using static</c> in the app; holds nothing.</summary>
        public static class RoModbus { }

        /// <summary>One received message: all segments joined.</summary>
        public sealed record Message(ushort TransactionId, byte Function, Status Status, byte[] Payload);

        public const int HeaderLength = 11;
        public const int MaxSegment = 4096;
        private static int _lastTransaction;
        private ushort _transaction;

        /// <summary>Writes payload as one message; a new transaction id unless newTransaction is false (then the previous one).</summary>
        public void WriteMessageToStream(bool newTransaction, byte func, byte[] payload, Stream stream)
        {
            if (newTransaction) _transaction = (ushort)Interlocked.Increment(ref _lastTransaction);
            foreach (var frame in EncodeMessage(_transaction, func, Status.Ok, payload)) stream.Write(frame);
        }

        public static List<byte[]> EncodeMessage(ushort transactionId, byte func, Status status, byte[] payload)
        {
            var frames = new List<byte[]>();
            var count = Math.Max(1, (payload.Length + MaxSegment - 1) / MaxSegment);
            for (var i = 0; i < count; i++)
            {
                var segment = payload.AsSpan(i * MaxSegment, Math.Min(MaxSegment, payload.Length - i * MaxSegment));
                var frame = new byte[HeaderLength + segment.Length];
                frame[0] = (byte)(transactionId >> 8); frame[1] = (byte)transactionId;
                frame[2] = (byte)((count - 1 - i) >> 8); frame[3] = (byte)(count - 1 - i);
                frame[4] = (byte)(segment.Length >> 8); frame[5] = (byte)segment.Length;
                frame[6] = 0xFF; frame[7] = func; frame[8] = (byte)status;
                segment.CopyTo(frame.AsSpan(HeaderLength));
                var crc = Crc(frame);
                frame[9] = (byte)crc; frame[10] = (byte)(crc >> 8);
                frames.Add(frame);
            }
            return frames;
        }

        /// <summary>
        /// Reads one whole message. readExactly(n) returns n bytes or an empty array (timeout, end of stream).
        /// The result's status is the sender's, or TimeOut / CheckSumErr when the message did not arrive whole.
        /// progress(framesDone, framesTotal) is called per frame.
        /// </summary>
        public static async Task<Message> ReadMessageAsync(Func<int, Task<byte[]>> readExactly, Action<int, int> progress = null)
        {
            var payload = new MemoryStream();
            for (var done = 1; ; done++)
            {
                var header = await readExactly(HeaderLength);
                if (header.Length != HeaderLength) return new Message(0, 0, Status.TimeOut, []);
                var length = header[4] << 8 | header[5];
                var segment = length == 0 ? [] : await readExactly(length);
                if (segment.Length != length) return new Message(0, header[7], Status.TimeOut, []);
                var frame = header.Concat(segment).ToArray();
                if (Crc(frame) != (header[9] | header[10] << 8)) return new Message(0, header[7], Status.CheckSumErr, []);
                payload.Write(segment);
                var left = header[2] << 8 | header[3];
                progress?.Invoke(done, done + left);
                if (left == 0) return new Message((ushort)(header[0] << 8 | header[1]), header[7], (Status)header[8], payload.ToArray());
            }
        }

        /// <summary>CRC-16/Modbus over the frame without its CRC bytes 9-10.</summary>
        private static ushort Crc(byte[] frame)
        {
            ushort crc = 0xFFFF;
            for (var i = 0; i < frame.Length; i++)
            {
                if (i is 9 or 10) continue;
                crc ^= frame[i];
                for (var b = 0; b < 8; b++) crc = (crc & 1) != 0 ? (ushort)(crc >> 1 ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
