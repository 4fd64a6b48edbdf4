/*
 * Drives an FTDI USB serial adapter as a synchronous PortBase by calling the native ftd2xx.dll
 * D2XX functions. A port is named by an address string: either a decimal USB location ID or "SN_"
 * followed by a serial number. GetPortNames and the Amber lookups produce strings in that form,
 * and the constructor parses them back. Open turns the address into a native handle held in
 * _FtHandle, and IsOpen reports whether that handle is non-zero. Until a handle exists, SetConfig
 * does nothing, Write and Read return -1 and ReadAvailable returns an empty array. Native failures
 * during I/O become IOException through CheckThrowFTStatus, while enumeration and opening swallow
 * errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using wDevicePortable;
using wDevicePortable.PortDriver;

using System.Runtime.InteropServices;

namespace wDeviceWin.PortDrivers
{
	public class USB_FTDI : PortBase
	{
		/// <summary>
		/// Holds one record per device returned by GetDeviceInfoList. SerialNumber and Description
		/// are decoded from fixed native buffers, and FtHandle is whatever the driver reports for
		/// that entry, not a handle opened here.
		/// </summary>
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

		/// <summary>
		/// The native type code is cast straight to this enum, so member order fixes the values,
		/// starting from 0.
		/// </summary>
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
		/// status codes. CheckThrowFTStatus uses these member names in its messages.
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
		/// The constructor sets at most one of _PortLocationID and _PortSerial. If both stay null,
		/// the address could not be parsed and Open reports NotFound.
		/// </summary>
		private Int32? _PortLocationID;
		private string? _PortSerial;
		/// <summary>
		/// IntPtr.Zero means closed; IsOpen is just this test.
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
		/// Rebuilds the address in the form the constructor accepts: location 4660 gives "4660" and
		/// serial "AB12" gives "SN_AB12". It returns "???" only when neither was parsed.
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
		/// "SN_FT1234" stores the serial "FT1234" and "8465" stores location 8465. Null, empty or
		/// any other text leaves both fields null, and hnd is passed to the base unchanged.
		/// </summary>
		public USB_FTDI(int hnd, string addr) : base(hnd)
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

		public override Port.OpenResult Open(int maxWait)
		{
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
					// When opening by location, the location ID itself is passed as the
					// pointer-sized argument rather than a pointer to it.
					res = FT_OpenEx(new IntPtr(_PortLocationID.Value), FT_OPEN_BY_LOCATION, ref hnd);
				}
				else
				{
					// The serial is copied to unmanaged ANSI memory for the call and freed
					// straight after it, whatever the result.
					var serial = Marshal.StringToHGlobalAnsi(_PortSerial);
					res = FT_OpenEx(serial, FT_OPEN_BY_SERIAL_NUMBER, ref hnd);
					Marshal.FreeHGlobal(serial);
				}
				// A non-zero status, or an exception such as a missing ftd2xx.dll, leaves the port
				// closed and reports NotFound.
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

		public override void Close()
		{
			InternalClose();
		}

		/// <summary>
		/// Only a forced close releases the handle; with forcedClose false the port stays open.
		/// </summary>
		public override void Close(bool forcedClose)
		{
			if (forcedClose == true)
			{
				InternalClose();
			}
		}

		/// <summary>
		/// Returns early when already closed, so repeated calls close the handle only once. Zeroing
		/// the handle afterwards is what makes IsOpen false.
		/// </summary>
		protected void InternalClose()
		{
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

			// The first field is the baud rate, with 19200 passed as the fallback. Every field,
			// including the first, is then checked against the parity, data and stop codes, so
			// field order does not matter and a later duplicate wins. For example, "9600,e,7,2"
			// gives 9600 baud, even parity, 7 data bits and 2 stop bits, while "115200" alone
			// gives 115200 with 8 data bits, no parity and 1 stop bit.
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

			// These three statuses are not checked, and flow control is always switched off.
			FT_SetBaudRate(_FtHandle, baud);
			FT_SetDataCharacteristics(_FtHandle, data, stop, parity);
			FT_SetFlowControl(_FtHandle, FT_FLOW_NONE, 0, 0);
		}

		public override int Write(byte[] data)
		{
			if (IsOpen == false)
			{
				return -1;
			}

			// Discards bytes already received before sending, so a following read sees only data
			// that arrives after this write.
			FT_Purge(_FtHandle, FT_PURGE_RX);

			var writeCount = 0;

			// Returns the driver's count of bytes written; a non-OK status throws IOException
			// instead.
			CheckThrowFTStatus(FT_Write(_FtHandle, data, data.Length, ref writeCount));

			return writeCount;
		}

		public override int Read(int length, ref byte[] data, int timeout)
		{
			if (IsOpen == false)
			{
				return -1;
			}

			// The read timeout is the caller's value in milliseconds, and the write timeout is
			// fixed at 500 ms. FT_Read waits until length bytes arrive or the timeout expires, so
			// readCount can be less than length. data must hold at least length bytes.
			FT_SetTimeouts(_FtHandle, (UInt32)timeout, 500);

			int readCount = 0;

			CheckThrowFTStatus(FT_Read(_FtHandle, data, length, ref readCount));

			return readCount;
		}

		public override Byte[] ReadAvailable(int timeout)
		{
			if (IsOpen == false)
			{
				return new Byte[0];
			}

			// Checks the receive queue about once per millisecond until at least one byte is
			// waiting or Ticks.TimedOut reports that timeout has elapsed since start.
			int start = Environment.TickCount;

			Int32 availableCount = 0;

			do
			{
				FT_GetQueueStatus(_FtHandle, ref availableCount);
				if (availableCount < 1)
				{
					Thread.Sleep(1);
				}

			} while ((availableCount < 1) && (!Ticks.TimedOut(start, timeout)));

			if (availableCount >= 1)
			{
				// Reads exactly the count seen at the last check, so bytes arriving later stay
				// queued for the next call. Returns an empty array when nothing arrived in time.
				var buffer = new byte[availableCount];

				CheckThrowFTStatus(FT_Read(_FtHandle, buffer, availableCount, ref availableCount));

				return buffer;
			}

			return new Byte[0];
		}

		/// <summary>
		/// Produces addresses the constructor accepts: the location ID when it is non-zero,
		/// otherwise "SN_" plus the serial. Devices with neither are left out.
		/// </summary>
		public static List<string> GetPortNames()
		{
			List<string> ret = new List<string> ();

			var devInfos = GetDeviceInfoList();

			foreach (var devInfo in devInfos)
			{
				if (devInfo.LocId != 0)
				{
					ret.Add(devInfo.LocId.ToString());
					continue;
				}

				if (String.IsNullOrEmpty(devInfo.SerialNumber) == false)
				{
					ret.Add($"SN_{devInfo.SerialNumber}");
				}
			}

			return ret;
		}

		/// <summary>
		/// FT_CreateDeviceInfoList builds the native list, then each index is queried in turn.
		/// Entries whose detail query fails are skipped. Any exception ends enumeration with what
		/// was collected so far, so a missing DLL yields an empty list rather than an error.
		/// </summary>
		public static List<FT_DEVICE_INFO> GetDeviceInfoList()
		{
			var ret = new List<FT_DEVICE_INFO>();

			try
			{
				Int32 numDevs = -1;

				if ((FT_CreateDeviceInfoList(ref numDevs) == 0) && (numDevs > 0))
				{
					for (int i = 0; i < numDevs; i++)
					{
						uint flags = 0;
						uint type = 0;
						uint id = 0;
						uint locId = 0;

						nint ftHnd = IntPtr.Zero;

						byte[] serialBytes = new byte[16];
						byte[] descBytes = new byte[64];

						var res = FT_GetDeviceInfoDetail(i, ref flags, ref type, ref id, ref locId, serialBytes, descBytes, ref ftHnd);

						if (res != 0)
						{
							continue;
						}

						// The native strings are zero-terminated inside 16- and 64-byte buffers.
						// Each is cut at its first zero byte, or the whole buffer is used when no
						// terminator is present.
						var serialEnd = Array.IndexOf(serialBytes, (byte)0);
						var descEnd = Array.IndexOf(descBytes, (byte)0);

						if (serialEnd == -1)
						{
							serialEnd = serialBytes.Length;
						}
						if (descEnd == -1)
						{
							descEnd = descBytes.Length;
						}

						var devInfo = new FT_DEVICE_INFO()
						{
							Flags = flags,
							Type = (FT_DEVICE)type,
							ID = id,
							LocId = locId,
							SerialNumber = Encoding.UTF8.GetString(serialBytes, 0, serialEnd),
							Description = Encoding.UTF8.GetString(descBytes, 0, descEnd),
							FtHandle = ftHnd
						};
						ret.Add(devInfo);
					}
				}
			}
			catch (Exception)
			{

			}

			return ret;
		}

		#region Amber

		/// <summary>
		/// Prefers a lone AMB8665-RO1 over a lone AMB9665-RO1 and returns null when neither model
		/// has exactly one match. Each check enumerates the devices again.
		/// </summary>
		public static string GetFirstAmberRfDongle()
		{
			string? ret = GetExactlyOneAmb8665Dongle();
			if (ret == null)
			{
				ret = GetExactlyOneAmb9665Dongle();
			}
			return ret;
		}

		/// <summary>
		/// Checks the models in the same order as GetFirstAmberRfDongle and returns the matching
		/// name, or an empty string when neither matches.
		/// </summary>
		public static string GetAmberDongleType()
		{
			string ret = "";

			if (GetExactlyOneAmb8665Dongle() != null)
			{
				ret = "AMB8665-RO1";
			}
			else
			{
				if (GetExactlyOneAmb9665Dongle() != null)
				{
					ret = "AMB9665-RO1";
				}
			}

			return ret;
		}

		public static string? GetExactlyOneAmb8665Dongle()
		{
			return GetUsbDeviceLocation("AMB8665-RO1");
		}

		public static string? GetExactlyOneAmb9665Dongle()
		{
			return GetUsbDeviceLocation("AMB9665-RO1");
		}
		/// <summary>
		/// Matches device descriptions by prefix and succeeds only when exactly one device matches;
		/// no match or several matches give null. The result uses the GetPortNames format, with "0"
		/// when the match has neither a location nor a serial.
		/// </summary>
		private static string? GetUsbDeviceLocation(string name)
		{
			var info = GetDeviceInfoList();
			var matches = info.Where(
				(ud) => ud.Description.StartsWith(name)
			).ToList();

			if (matches.Count == 1)
			{
				var match = matches[0];

				if (match.LocId != 0)
				{
					return match.LocId.ToString();
				}

				if (String.IsNullOrEmpty(match.SerialNumber) == false)
				{
					return $"SN_{match.SerialNumber}";
				}

				return "0";
			}

			return null;
		}

		#endregion

		/// <summary>
		/// A non-zero status throws IOException carrying the member name, so 4 gives "FT_IO_ERROR".
		/// A value beyond the enum shows as its digits.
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
