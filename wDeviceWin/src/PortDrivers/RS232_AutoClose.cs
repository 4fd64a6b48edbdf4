/*
 * Wraps the RS232 driver so that callers' Close calls are ignored and a one-shot timer closes the
 * port once it has been idle instead. Open, Read, Write, IsOpen and the timer callback all take
 * the _Sync lock, so the timer cannot close the port in the middle of a transfer. Read and Write
 * set _LastComTime to the current tick plus the read timeout or 1000 ms. The timer first fires 5 s
 * after a successful open and re-arms itself every second until it closes the port.
 */
using System;
using wDevicePortable;
using static wDevicePortable.PortDriver.Port;

namespace wDeviceWin.PortDrivers
{
    public class RS232_AutoClose : RS232
    {
        private System.Threading.Timer _CloseTimer;
        private int _LastComTime;
        private object _Sync;

        public override bool IsOpen
        {
            get { lock (_Sync) return base.IsOpen; }
        }

        // Constructor
        public RS232_AutoClose(int hnd, string address)
            : base(hnd, address)
        {
            // The timer is created with no due time and fires only once Open arms it.
            _CloseTimer = new System.Threading.Timer(TimerCloseCb);
            _Sync = new object();
        }

        public override OpenResult Open(int maxWait)
        {
            lock (_Sync)
            {
                OpenResult openResult = base.Open(maxWait);
                if (openResult == OpenResult.Success)
                {
                    _CloseTimer.Change(5000, System.Threading.Timeout.Infinite);
                    // Subscribed while the port is open only; the timer callback unsubscribes
                    // once it stops.
                    AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
                    AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
                }
                return openResult;
            }
        }

        public override void Close()
        {
            // Ignore this: AutoClose!
        }

        public override int Read(int length, ref byte[] data, int timeout)
        {
            lock (_Sync)
            {
                _LastComTime = Environment.TickCount + timeout;
                return base.Read(length, ref data, timeout);
            }
        }

        public override int Write(byte[] data)
        {
            lock (_Sync)
            {
                _LastComTime = Environment.TickCount + 1000;
                return base.Write(data);
            }
        }

        private void TimerCloseCb(object state)
        {
            // The lock is re-entrant, so the IsOpen calls inside it, which lock _Sync again, do
            // not block.
            lock (_Sync)
            {
                bool restartTimer = true;

                try
                {
                    // Closes the port once Ticks.TimedOut reports 1000 ms past the deadline in
                    // _LastComTime; the second check also stops the timer when the port is found
                    // already closed.
                    if (IsOpen && Ticks.TimedOut(_LastComTime, 1000))
                    {
                        restartTimer = false;
                        InternalClose();
                    }

                    if (!IsOpen && restartTimer)
                    {
                        restartTimer = false;
                        InternalClose();
                    }
                }
                catch (Exception) { restartTimer = IsOpen; }

                // When the timer is not re-armed, the exit handler is removed too, until the next
                // successful Open adds it back.
                if (restartTimer)
                    _CloseTimer.Change(1000, System.Threading.Timeout.Infinite);
                else
                    AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
            }
        }

        // Quickly shut down serial port when application is exited.
        // Otherwise, wait for serial timeout (usually 1 second),
        // when sitting in the middle of a packet.
        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Moving the deadline back 5000 ms makes the callback treat it as expired: a write at
            // tick T sets T + 1000, which becomes T - 4000.
            _LastComTime -= 5000;
            TimerCloseCb(null);
            _CloseTimer.Dispose();
        }
    }
}
