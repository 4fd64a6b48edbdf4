/*
 * Gives the synchronous FTDI USB port the same idle auto-close as its asynchronous counterpart,
 * with a monitor lock on _Sync in place of a semaphore. Open, Read, Write, IsOpen and the timer
 * callback all take that lock, so the callback waits for any running exchange before it closes the
 * port. Close does nothing, so the port is closed only by the timer or by the ProcessExit handler.
 * When the callback stops re-arming, it also drops the exit subscription.
 */
using System;
using System.Threading;
using static wDevicePortable.PortDriver.Port;

namespace wDeviceWin.PortDrivers
{
    public class USB_FTDI_AutoClose : USB_FTDI
    {
        private Timer _CloseTimer;
        private int _LastComTime;
        private object _Sync;

        /// <summary>
        /// Monitor locks are reentrant, so TimerCloseCb can read IsOpen while already holding _Sync
        /// without deadlocking.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                lock (_Sync)
                {
                    return base.IsOpen;
                }
            }
        }

        public USB_FTDI_AutoClose(int hnd, string address)
            : base(hnd,address)
        {
            _CloseTimer = new Timer(TimerCloseCb);
            // The timer is still disarmed at this point, so its callback cannot run before _Sync
            // is set.
            _Sync = new object();
        }

        public override OpenResult Open(int maxWait)
        {
            lock (_Sync)
            {
                var openResult = base.Open(maxWait);
                if (openResult == OpenResult.NewlyOpened)
                {
                    _CloseTimer.Change(5000, Timeout.Infinite);

                    // Subscribed while the port is open only; the timer callback unsubscribes
                    // once it stops.
                    AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
                    AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
                }
                return openResult;
            }
        }

        /// <summary>
        /// Callers cannot close the port; the timer closes it once it has gone idle.
        /// </summary>
        public override void Close()
        {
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

        #region Helper

        /// <summary>
        /// The callback blocks on the lock with no timeout, so it always runs its check, only after
        /// any read or write that holds the lock.
        /// </summary>
        private void TimerCloseCb(object state)
        {
            lock (_Sync)
            {
                bool restartTimer = true;
                try
                {
                    // For example, with _LastComTime at 102000 the port stays open while
                    // Ticks.TimedOut(102000, 1000) is false.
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
                catch (Exception)
                {
                    // The timer stays armed while the port is still open.
                    restartTimer = IsOpen;
                }

                if (restartTimer)
                {
                    _CloseTimer.Change(1000, Timeout.Infinite);
                }
                else
                {
                    // A stopped timer also ends the exit subscription; the next fresh Open arms
                    // the timer and subscribes again.
                    AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
                }
            }
        }

        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Moving the deadline 5000 ms back makes the following callback treat the port as idle
            // and close it before the process ends.
            _LastComTime -= 5000;
            TimerCloseCb(null);
            _CloseTimer.Dispose();
        }

        #endregion Helper
    }
}
