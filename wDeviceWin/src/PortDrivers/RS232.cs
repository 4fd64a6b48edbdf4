using System;
using System.IO;
using System.IO.Ports;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers
{
    /// <summary>
    /// Serial port driver. A SerialPort exists only between Open and Close; while it is absent or
    /// closed, I/O calls return -1 or an empty array.
    /// </summary>
    public class RS232 : PortBase
    {
        private string _Address;
        public override string Address { get { return this._Address; } }

        public override bool IsOpen
        {
            get
            {
                if (this._Port == null) return false;
                return this._Port.IsOpen;
            }
        }

        private SerialPort _Port;

        public RS232(int hnd, string address)
            : base(hnd)
        {
            this._Address = address;
        }

        public override Port.OpenResult Open(int maxWait)
        {
            try
            {
                // Always opens at 19200 baud, 8N1. SetConfig returns early while no port exists,
                // so it takes effect only after Open. A port still open from an earlier call is
                // released first, or the new one could not open.
                InternalClose();
                this._Port = new SerialPort(this._Address, 19200, Parity.None, 8, StopBits.One);
                this._Port.Open();
                if (this._Port.IsOpen)
                    return Port.OpenResult.Ok;
                return Port.OpenResult.Exception;
            }
            catch (Exception)
            {
                return Port.OpenResult.Exception;
            }
        }

        public override void Close()
        {
            InternalClose();
        }

        /// <summary>
        /// The forced flag is ignored; both overloads close the same way.
        /// </summary>
        public override void Close(bool forced)
        {
            InternalClose();
        }

        protected void InternalClose()
        {
            if (this._Port == null) return;
            this._Port.Close();
            this._Port.Dispose();
            this._Port = null;
        }

        /// <summary>
        /// Comma-separated, e.g. "9600,8,e,1,RTS". The first field is the baud rate, kept unchanged
        /// if it does not parse; the rest are flags in any order. Handshake resets to None on each
        /// call, but DtrEnable is only ever switched on here.
        /// </summary>
        public override void SetConfig(string config)
        {
            if (this._Port == null) return;

            // Parse the config string and set the port from the given string
            // 19200,8,n,1
            string[] cfg = config.Split(',');

            // Set the new baud rate
            this._Port.BaudRate = StringHelper.TryParseIntDef(cfg[0], this._Port.BaudRate);

            this._Port.Handshake = Handshake.None;

            // Tokens must match exactly and are case-sensitive, and unknown ones are ignored. A
            // later token wins, so "8,7" leaves 7 data bits.
            foreach (string s in cfg)
            {
                if (s == "n") this._Port.Parity = Parity.None;
                if (s == "e") this._Port.Parity = Parity.Even;
                if (s == "o") this._Port.Parity = Parity.Odd;
                if (s == "7") this._Port.DataBits = 7;
                if (s == "8") this._Port.DataBits = 8;
                if (s == "1") this._Port.StopBits = StopBits.One;
                if (s == "2") this._Port.StopBits = StopBits.Two;
                if (s == "RTS") this._Port.Handshake = Handshake.RequestToSend;
                if (s == "DTR") this._Port.DtrEnable = true;
            }
        }

        public override int Write(byte[] data)
        {
            if (this._Port == null) return -1;
            if (!this._Port.IsOpen) return -1;
            // Check for other data on the port
            // If there are some chars in queue, the remote device can 
            // send unrequested data or the last communication crashes
            while (this._Port.BytesToRead > 0)
            {
                // Drops stale bytes so that the next Read sees only the reply to this request.
                this._Port.DiscardInBuffer();
            }

            // Frame time in ms with a 10% margin, using data bits + StopBits value + 1 start bit
            // per char. E.g. 20 bytes at 19200 8N1: 20*10/19200*1100 ≈ 11.46, rounded up to 12 ms.
            // Without RTS, an infinite write timeout makes the write block until it is done.
            if (this._Port.Handshake == Handshake.RequestToSend || this._Port.Handshake == Handshake.RequestToSendXOnXOff)
            {
                // Clock (1200 baud / 1000ms = 1.2), 1.1 safety timeout
                int clockToSend = (int)Math.Ceiling(
                    (float)(data.Length * (this._Port.DataBits + (int)this._Port.StopBits + 1)) /
                        this._Port.BaudRate * 1100);

                // When using RTS/CTS, the stream can crash, if read access with a exterior timeout.
                // The serial device cant cache all send resources and will run to a buggy state.
                this._Port.WriteTimeout = clockToSend;
            }
            else { this._Port.WriteTimeout = SerialPort.InfiniteTimeout; }

            this._Port.Write(data, 0, data.Length);
            return data.Length;
        }

        public override int Read(int length, ref byte[] data, int timeout)
        {
            if (this._Port == null) return -1;
            if (!this._Port.IsOpen) return -1;

            // Polls every 1 ms until length bytes are buffered. If they never arrive, the result
            // is -1 and a partial reply stays buffered until the next Write discards it. data must
            // hold at least length bytes.
            int start = Environment.TickCount;
            while (this._Port.BytesToRead < length && !Ticks.TimedOut(start, timeout))
            {
                System.Threading.Thread.Sleep(1);
            }
            if (this._Port.BytesToRead >= length)
            {
                this._Port.ReadTimeout = timeout;
                return this._Port.Read(data, 0, length);
            }
            return -1;
        }
        /// <summary>
        /// Waits up to timeout for the first byte, then returns only what is buffered at that
        /// moment; the rest of a longer reply is left for later calls.
        /// </summary>
        public override byte[] ReadAvailable(int timeout)
        {
            if (this._Port == null) return new byte[0];
            if (!this._Port.IsOpen) return new byte[0];
            int start = Environment.TickCount;
            while (this._Port.BytesToRead < 1 && !Ticks.TimedOut(start, timeout))
            {
                System.Threading.Thread.Sleep(1);
            }
            if (this._Port.BytesToRead >= 1)
            {
                byte[] buffer = new byte[this._Port.BytesToRead];
                this._Port.Read(buffer, 0, buffer.Length);
                return buffer;
            }
            return new byte[0];
        }

        public static string[] GetRS232Ports()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Returns the ttyUSB path only when there is exactly one ttyUSB node and exactly one USB
        /// device whose product string starts with one of the two dongle prefixes; otherwise null.
        /// "?-?" matches only single-character bus and port names, so devices behind hubs are not
        /// examined.
        /// </summary>
        public static string GetExactlyOneAmb8665DongleLinuxBeaglebord()
        {
            // Only if there is exactly one ttyUSB device, it can be identified as the dongle.
            var ttyUsbFiles = System.IO.Directory.GetFiles("/dev", "ttyUSB*");
            if (ttyUsbFiles.Length == 1)
            {
                // Look at all USB product strings and count the matching dongles.
                // If exactly one is found, return this device.
                var dir = System.IO.Directory.GetDirectories("/sys/bus/usb/devices", "?-?");
                int dongleCount = 0;
                foreach (var d in dir)
                {
                    string fname = System.IO.Path.Combine(d, "product");
                    if (System.IO.File.Exists(fname))
                    {
                        // read USB product string, check for the dongle
                        var prod = System.IO.File.ReadAllText(fname).Trim();

                        if (prod.StartsWith("AMB8665-RO1")) { dongleCount++; }
                        if (prod.StartsWith("AMB9665-RO1")) { dongleCount++; }
                    }
                }
                if (dongleCount == 1) { return ttyUsbFiles[0]; }
            }
            return null;
        }

        /// <summary>
        /// Returns the product string of the last listed USB device that has one, which is not
        /// necessarily the dongle. The result is empty unless there is exactly one ttyUSB node.
        /// </summary>
        public static string GetAmbDongleTypeLinux()
        {
            string ret = "";
            var ttyUsbFiles = System.IO.Directory.GetFiles("/dev", "ttyUSB*");
            if (ttyUsbFiles.Length == 1)
            {
                var dir = System.IO.Directory.GetDirectories("/sys/bus/usb/devices", "?-?");
                foreach (var d in dir)
                {
                    string fname = System.IO.Path.Combine(d, "product");
                    if (System.IO.File.Exists(fname))
                    {
                        ret = System.IO.File.ReadAllText(fname).Trim();
                    }                   
                }
                return ret;
            }
            return "";
        }
    }
}
