/*
 * Drives a serial port through System.IO.Ports.SerialPort with async methods. OpenAsync creates
 * and opens the port, SetConfig may then change rate, framing and handshake, and CloseAsync
 * disposes the port and clears the field, so IsOpen, the reads and the write all treat a missing
 * port as closed. The reads poll BytesToRead every 10 ms until enough bytes have arrived, the
 * timeout has passed or cancellation is requested, and then read from BaseStream. The write first
 * drops any unread input.
 */
using wDevicePortable;
using wDevicePortable.PortDriver;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Ports;

//  COM port driver (USB or DIN9)
namespace wDeviceWin.PortDrivers
{
    public class RS232Async : PortBaseAsync
    {
        private string _Address;
        private SerialPort _Port = null;

        public override string Address
        {
            get
            {
                return _Address;
            }
        }

        public override bool IsOpen
        {
            get
            {
                if (_Port == null)
                    return false;

                return _Port.IsOpen;
            }
        }

        // Constructor
        public RS232Async(int hnd, string address)
            : base(hnd)
        {
            _Address = address;
        }

        // Open
        public override async Task<Port.OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
        {
            // Task.Yield gives control back to the caller before the blocking SerialPort.Open
            // runs.
            await Task.Yield();

            try
            {

                // Opens at 19200 baud, 8 data bits, no parity, one stop bit; SetConfig can change
                // these only after this call, since it does nothing while no port exists. A port
                // still open from an earlier call is released first, or the new one could not open.
                _Port?.Dispose();
                _Port = new SerialPort(_Address, 19200, Parity.None, 8, StopBits.One);
                _Port.Open();

                if (_Port.IsOpen)
                    return Port.OpenResult.Success;
                else
                    return Port.OpenResult.PortException;
            }
            catch
            {
                // Any exception from creating or opening the port, such as a port name that does
                // not exist or a port already in use, becomes PortException instead of
                // propagating.
                return Port.OpenResult.PortException;
            }
        }

        // Set config
        public override void SetConfig(string config)
        {
            if (_Port == null)
                return;

            // The first entry is the baud rate, with the current rate as the fallback, and the
            // later entries are flags; "9600,e,7,2,RTS" gives 9600 baud, even parity, 7 data bits,
            // two stop bits and RTS handshake.
            string[] cfgs = config.Split(',');

            // Set speed
            _Port.BaudRate = StringHelper.TryParseIntDef(cfgs[0], _Port.BaudRate);

            // Default to no handshake!
            _Port.Handshake = Handshake.None;

            // Check for additional configs
            foreach (string cfg in cfgs)
            {
                // Settings that are not listed keep their current values, with two exceptions:
                // handshake is reset to None on every call, and this loop can only switch
                // DtrEnable on.
                if (cfg == "n") _Port.Parity = Parity.None;
                if (cfg == "e") _Port.Parity = Parity.Even;
                if (cfg == "o") _Port.Parity = Parity.Odd;
                if (cfg == "7") _Port.DataBits = 7;
                if (cfg == "8") _Port.DataBits = 8;
                if (cfg == "1") _Port.StopBits = StopBits.One;
                if (cfg == "2") _Port.StopBits = StopBits.Two;
                if (cfg == "RTS") _Port.Handshake = Handshake.RequestToSend;
                if (cfg == "DTR") _Port.DtrEnable = true;
            }
        }

        // Close
        public override async Task CloseAsync(CancellationToken cancellationToken, bool forceClose = false)
        {
            await Task.Yield();

            if (_Port == null)
                return;

            // Disposing the port and setting the field to null makes IsOpen false and lets a later
            // OpenAsync create a fresh SerialPort.
            _Port.Close();
            _Port.Dispose();
            _Port = null;
        }

        // Read
        public override async Task<byte[]> ReadAsync(int length, int timeout, CancellationToken cancellationToken)
        {
            if (_Port == null)
                return new byte[0];

            if (!_Port.IsOpen)
                return new byte[0];

            // Wait for data
            try
            {
                int startTicks = Environment.TickCount;
                // Task.Delay throws when the token is cancelled, and the empty catch turns that
                // into a normal exit so the byte-count check below still runs.
                while (_Port.BytesToRead < length && !Ticks.TimedOut(startTicks, timeout) && !cancellationToken.IsCancellationRequested)
                {
                    await Task.Delay(10, cancellationToken);
                }
            }
            catch { }

            // Read data
            if (_Port.BytesToRead >= length)
            {
                // This is reached only when at least length bytes are buffered; otherwise,
                // including after a timeout or cancellation, an empty array is returned.
                _Port.ReadTimeout = timeout;

                byte[] result = new byte[length];
                await _Port.BaseStream.ReadAsync(result, 0, length, cancellationToken);
                return result;
            }

            return new byte[0];
        }

        // Read available
        public override async Task<byte[]> ReadAvailableAsync(int timeout, CancellationToken cancellationToken)
        {
            if (_Port == null)
                return new byte[0];

            if (!_Port.IsOpen)
                return new byte[0];

            // Wait for data
            try
            {
                int startTicks = Environment.TickCount;
                while (_Port.BytesToRead < 1 && !Ticks.TimedOut(startTicks, timeout)  && !cancellationToken.IsCancellationRequested)
                {
                    await Task.Delay(10, cancellationToken);
                }
            }
            catch { }

            // Read data
            if (_Port.BytesToRead >= 1)
            {
                _Port.ReadTimeout = timeout;

                // Takes every byte buffered at this moment, so the result can be longer than the
                // single byte that ended the wait.
                int length = _Port.BytesToRead;
                byte[] result = new byte[length];
                await _Port.BaseStream.ReadAsync(result, 0, length, cancellationToken);
                return result;
            }

            return new byte[0];
        }

        // Write
        public override async Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken)
        {
            // Returns -1 when there is no port or it is closed, and otherwise data.Length once the
            // stream write completes.
            if (_Port == null) return -1;
            if (!_Port.IsOpen) return -1;

            // Clear Read buffer
            while (_Port.BytesToRead > 0)
                _Port.DiscardInBuffer();

            // Input was discarded above so that replies read afterwards belong to this write. With
            // RTS handshake the write timeout is the line time times 1100: 10 bytes with 8 data
            // bits, StopBits.One (value 1) and 1 more bit come to 100 bits, and 100 / 19200 × 1100
            // ≈ 5.73, which rounds up to 6 ms.
            if ((_Port.Handshake == Handshake.RequestToSend) || (_Port.Handshake == Handshake.RequestToSendXOnXOff))
            {
                int writeTimeoutMs = (int)Math.Ceiling((float)(data.Length * (_Port.DataBits + (int)_Port.StopBits + 1)) / _Port.BaudRate * 1100);
                _Port.WriteTimeout = writeTimeoutMs;

                await _Port.BaseStream.WriteAsync(data, 0, data.Length, cancellationToken);
                return data.Length;
            }

            // Without RTS handshake the write has no timeout.
            _Port.WriteTimeout = SerialPort.InfiniteTimeout;
            await _Port.BaseStream.WriteAsync(data, 0, data.Length, cancellationToken);
            return data.Length;
        }
    }
}
