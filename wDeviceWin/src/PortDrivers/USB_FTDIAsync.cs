/*
 * Drives an FTDI USB serial adapter as a PortBaseAsync through the native ftd2xx.dll D2XX
 * functions. It uses decimal-location or "SN_"-serial address strings and comma-separated serial
 * settings. Each async method first awaits Task.Yield, so the task goes back to the caller before
 * the blocking native calls run. The only shared state is _FtHandle: OpenAsync sets it and
 * CloseAsync clears it, and every I/O method checks it first. Only ReadAvailableAsync observes the
 * cancellation token, and only while it waits for data.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using wDevicePortable;
using wDevicePortable.PortDriver;

using System.Runtime.InteropServices;

namespace wDeviceWin.PortDrivers
{
	public class USB_FTDIAsync : PortBaseAsync
	{
		public class FT_DEVICE_INFO
		{
			public UInt32 Flags { get; set; }
			public FT_DEVICE Type { get; set; }
			public UInt32 ID { get; set; }
			public UInt32 LocId { get; set; }
			public string? SerialNumber { get; set; }
			public string? Description { get; set; }
			public nint FtHandle { get; set; }
		}

		public enum FT_DEVICE : uint
		{
			FT_DEVICE_232BM,
			FT_DEVICE_232AM,
			FT_DEVICE_100AX,
			FT_DEVICE_UNKNOWN,
			FT_DEVICE_2232C,
			FT_DEVICE_232R,
			FT_DEVICE_2232H,
			FT_DEVICE_4232H,
			FT_DEVICE_232H,
			FT_DEVICE_X_SERIES
		};

		/// <summary>
		/// Values count up from FT_OK = 0 in declaration order, so the order must match the native
		/// status codes. CheckThrowFTStatus turns a non-OK status into an exception message using
		/// these names.
		/// </summary>
		public enum FT_STATUS : uint
		{
			FT_OK = 0,
			FT_INVALID_HANDLE,
			FT_DEVICE_NOT_FOUND,
			FT_DEVICE_NOT_OPENED,
			FT_IO_ERROR,
			FT_INSUFFICIENT_RESOURCES,
			FT_INVALID_PARAMETER,
			FT_INVALID_BAUD_RATE,
			FT_DEVICE_NOT_OPENED_FOR_ERASE,
			FT_DEVICE_NOT_OPENED_FOR_WRITE,
			FT_FAILED_TO_WRITE_DEVICE,
			FT_EEPROM_READ_FAILED,
			FT_EEPROM_WRITE_FAILED,
			FT_EEPROM_ERASE_FAILED,
			FT_EEPROM_NOT_PRESENT,
			FT_EEPROM_NOT_PROGRAMMED,
			FT_INVALID_ARGS,
			FT_NOT_SUPPORTED,
			FT_OTHER_ERROR
		};

		// FT_OpenEx Flags

		private static readonly UInt32 FT_OPEN_BY_SERIAL_NUMBER = 0x00000001;
		private static readonly UInt32 FT_OPEN_BY_DESCRIPTION = 0x00000002;
		private static readonly UInt32 FT_OPEN_BY_LOCATION = 0x00000004;

		// Purge rx and tx buffers
		//
		private static readonly UInt32 FT_PURGE_RX = 1;
		private static readonly UInt32 FT_PURGE_TX = 2;

		// Flow control options
		//
		private static readonly UInt32 FT_FLOW_NONE = 0;

		// Parity, data bits and stop bits values
		//
		private static readonly Byte FT_PARITY_NONE = 0;
		private static readonly Byte FT_PARITY_ODD = 1;
		private static readonly Byte FT_PARITY_EVEN = 2;
		private static readonly Byte FT_PARITY_MARK = 3;
		private static readonly Byte FT_PARITY_SPACE = 4;

		private static readonly Byte FT_BITS_8 = 8;
		private static readonly Byte FT_BITS_7 = 7;

		private static readonly Byte FT_STOP_BITS_1 = 0;
		private static readonly Byte FT_STOP_BITS_2 = 2;





		/// <summary>
		/// The constructor sets at most one of these; both null makes OpenAsync report NotFound.
		/// </summary>
		private Int32? _PortLocationID;
		private string? _PortSerial;
		/// <summary>
		/// IntPtr.Zero means closed, and IsOpen tests only this.
		/// </summary>
		private nint _FtHandle;

		[DllImport("ftd2xx.dll")]
		private static extern int FT_CreateDeviceInfoList(ref Int32 lpdwNumDevs);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_GetDeviceInfoDetail(
			int dwIndex, ref UInt32 lpdwFlags, ref UInt32 lpdwType, ref UInt32 lpdwID, ref UInt32 lpdwLocId,
			[MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] Byte[] pcSerialNumber, [MarshalAs(UnmanagedType.LPArray, SizeConst = 64)] Byte[] pcDescription, ref nint FT_HANDLE);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_OpenEx(nint openArgs, UInt32 openMode, ref nint FT_HANDLE);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_Close(nint ftHandle);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_SetBaudRate(nint ftHandle, Int32 baudrate);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_SetDataCharacteristics(nint ftHandle, byte length, Byte stopBits, Byte parity);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_SetFlowControl(nint ftHandle, UInt32 mode, Byte xon, Byte xoff);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_Purge(nint ftHandle, UInt32 mask);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_SetTimeouts(nint ftHandle, UInt32 readTo, UInt32 writeTo);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_Write(nint ftHandle, [MarshalAs(UnmanagedType.LPArray)] byte[] data, int length, ref Int32 writeCount);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_Read(nint ftHandle, [MarshalAs(UnmanagedType.LPArray)] byte[] data, int length, ref Int32 readCount);

		[DllImport("ftd2xx.dll")]
		private static extern int FT_GetQueueStatus(nint ftHandle, ref Int32 availableCount);


		/// <summary>
		/// Location 4660 yields "4660" and serial "AB12" yields "SN_AB12"; "???" means the
		/// constructor parsed neither.
		/// </summary>
		public override string Address
		{
			get
			{
				if (_PortLocationID != null)
				{
					return _PortLocationID.Value.ToString();
				}
				if (_PortSerial != null)
				{
					return $"SN_{_PortSerial}";
				}
				return "???";
			}
		}

		public override bool IsOpen
		{
			get
			{
				return _FtHandle != IntPtr.Zero;
			}
		}

		/// <summary>
		/// "SN_FT1234" stores the serial "FT1234" and "8465" stores location 8465. Any other text,
		/// or null, leaves the port unaddressed.
		/// </summary>
		public USB_FTDIAsync(int hnd, string addr) : base(hnd)
		{
			_FtHandle = IntPtr.Zero;

			Int32 locationID = 0;

			if (addr?.StartsWith("SN_") == true)
			{
				_PortSerial = addr.Substring(3);
				_PortLocationID = null;
			}
			else if (Int32.TryParse(addr, out locationID) == true)
			{
				_PortLocationID = locationID;
				_PortSerial = null;
			}
		}

		public override async Task<Port.OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
		{
			await Task.Yield();

			if ((_PortLocationID == null) && (_PortSerial == null))
			{
				return Port.OpenResult.NotFound;
			}

			try
			{
				Int32 res = -1;

				nint hnd = IntPtr.Zero;

				if (_PortLocationID != null)
				{
					// When opening by location, the location ID value itself is passed as the
					// pointer argument.
					res = FT_OpenEx(new IntPtr(_PortLocationID.Value), FT_OPEN_BY_LOCATION, ref hnd);
				}
				else
				{
					// The ANSI copy of the serial is freed immediately after FT_OpenEx, whether or
					// not the open succeeded.
					var serial = Marshal.StringToHGlobalAnsi(_PortSerial);
					res = FT_OpenEx(serial, FT_OPEN_BY_SERIAL_NUMBER, ref hnd);
					Marshal.FreeHGlobal(serial);
				}
				if (res == 0)
				{
					_FtHandle = hnd;
					return Port.OpenResult.OK;
				}

				_FtHandle = IntPtr.Zero;
				return Port.OpenResult.NotFound;
			}
			catch
			{
				_FtHandle = IntPtr.Zero;
				return Port.OpenResult.NotFound;
			}
		}

		/// <summary>
		/// Closes whenever the port is open, whatever forceClose and the token say.
		/// </summary>
		public override async Task CloseAsync(CancellationToken cancellationToken, bool forceClose = false)
		{
			await Task.Yield();

			if (IsOpen == false)
			{
				return;
			}

			FT_Close(_FtHandle);
			_FtHandle = IntPtr.Zero;
		}

		public override void SetConfig(string config)
		{
			if (IsOpen == false)
			{
				return;
			}

			// The first field is the baud rate, with 19200 as the fallback. Every field is then
			// matched against the parity, data and stop codes, so "9600,e,7,2" gives 9600 baud,
			// even parity, 7 data bits and 2 stop bits.
			var parts = config.Split(',');

			var baud = StringHelper.TryParseIntDef(parts[0], 19200);
			var parity = FT_PARITY_NONE;
			var stop = FT_STOP_BITS_1;
			var data = FT_BITS_8;

			foreach (var part in parts)
			{
				if (part == "n") parity = FT_PARITY_NONE;
				if (part == "e") parity = FT_PARITY_EVEN;
				if (part == "o") parity = FT_PARITY_ODD;

				if (part == "7") data = FT_BITS_7;
				if (part == "8") data = FT_BITS_8;

				if (part == "1") stop = FT_STOP_BITS_1;
				if (part == "2") stop = FT_STOP_BITS_2;
			}

			FT_SetBaudRate(_FtHandle, baud);
			FT_SetDataCharacteristics(_FtHandle, data, stop, parity);
			FT_SetFlowControl(_FtHandle, FT_FLOW_NONE, 0, 0);
		}

		public override async Task<byte[]> ReadAsync(int length, int timeout, CancellationToken cancellationToken)
		{
			await Task.Yield();

			if (IsOpen == false)
			{
				return Array.Empty<byte>();
			}

			// Sets the read timeout in milliseconds and a fixed 500 ms write timeout. The result
			// is trimmed to what arrived: length 16 with only 5 bytes before the timeout returns a
			// 5-byte array.
			FT_SetTimeouts(_FtHandle, (UInt32)timeout, 500);

			Int32 readCount = 0;

			byte[] buffer = new byte[length];
			CheckThrowFTStatus(FT_Read(_FtHandle, buffer, length, ref readCount));

			return buffer[..readCount];
		}

		public override async Task<byte[]> ReadAvailableAsync(int timeout, CancellationToken cancellationToken)
		{
			await Task.Yield();

			if (IsOpen == false)
			{
				return Array.Empty<byte>();
			}

			// Polls every 10 ms until data is waiting, the timeout elapses or cancellation is
			// requested. Cancelling makes Task.Delay throw, which is caught here, so the wait
			// simply ends early.
			var startTicks = Environment.TickCount;

			Int32 available = 0;

			try
			{
				do
				{
					FT_GetQueueStatus(_FtHandle, ref available);
					if (available < 1)
					{
						await Task.Delay(10, cancellationToken);
					}

				} while ((available < 1) && (!Ticks.TimedOut(startTicks, timeout)) && !cancellationToken.IsCancellationRequested);
			}
			catch (OperationCanceledException)
			{
			}

			if (available >= 1)
			{
				// Reads exactly the count from the last poll, leaving later arrivals queued.
				// Returns an empty array when nothing was waiting.
				var buffer = new byte[available];

				CheckThrowFTStatus(FT_Read(_FtHandle, buffer, available, ref available));

				return buffer;
			}

			return Array.Empty<byte>();
		}

		public override async Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken)
		{
			await Task.Yield();

			if (IsOpen == false)
			{
				return -1;
			}

			// Drops bytes already received so that later reads see only data arriving after this
			// write.
			FT_Purge(_FtHandle, FT_PURGE_RX);

			var writeCount = 0;

			CheckThrowFTStatus(FT_Write(_FtHandle, data, data.Length, ref writeCount));

			return writeCount;
		}

		/// <summary>
		/// A non-zero status throws IOException named after the member, for example 4 gives
		/// "FT_IO_ERROR".
		/// </summary>
		private static void CheckThrowFTStatus(int status)
		{
			var sts = (FT_STATUS)status;
			if (sts != FT_STATUS.FT_OK)
			{
				throw new IOException(sts.ToString());
			}
		}
	}
}
