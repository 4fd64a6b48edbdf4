using System;
using System.Threading;
using System.Threading.Tasks;
using wDevicePortable;
using wDevicePortable.PortDriver;
using static wDevicePortable.PortDriver.Port;

namespace wDeviceWin.PortDrivers
{
    /// <summary>
    /// Variant that keeps the port open across calls and closes it by itself after about one second
    /// without traffic. The semaphore makes open, read, write and timer-driven close mutually
    /// exclusive.
    /// </summary>
    public class RS232Async_AutoClose : RS232Async
    {
        private readonly Timer _closeTimer;
        private int _lastComTime;
        private readonly SemaphoreSlim _barrier = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Constructor
        /// </summary>
        public RS232Async_AutoClose(int hnd, string address)
            : base(hnd, address)
        {
            _closeTimer = new Timer(TimerCloseCb);
        }


        public override async Task<OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
        {
            await _barrier.WaitAsync(cancellationToken);
            try
            {
                OpenResult result = await base.OpenAsync(maxWait, cancellationToken);
                if (result == OpenResult.Success)
                {
                    _closeTimer.Change(5000, Timeout.Infinite);
                    // Subscribed while the port is open only; CloseAsyncInternal unsubscribes.
                    AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
                    AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
                }
                return result;
            }
            finally
            {
                _barrier.Release();
            }
        }

        public override async Task<byte[]> ReadAsync(int length, int timeout, CancellationToken cancellationToken)
        {
            await _barrier.WaitAsync(cancellationToken);
            try
            {
                // Marks the port busy until the read's own timeout has run out, so the idle check
                // cannot close it during a long read.
                _lastComTime = Environment.TickCount + timeout;
                return await base.ReadAsync(length, timeout, cancellationToken);
            }
            finally
            {
                _barrier.Release();
            }
        }

        public override async Task<byte[]> ReadAvailableAsync(int timeout, CancellationToken cancellationToken)
        {
            await _barrier.WaitAsync(cancellationToken);
            try
            {
                _lastComTime = Environment.TickCount + timeout;
                return await base.ReadAvailableAsync(timeout, cancellationToken);
            }
            finally
            {
                _barrier.Release();
            }
        }

        public override async Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken)
        {
            await _barrier.WaitAsync(cancellationToken);
            try
            {
                // A write keeps the port busy for one second after it starts.
                _lastComTime = Environment.TickCount + 1000;
                return await base.WriteAsync(data, cancellationToken);
            }
            finally
            {
                _barrier.Release();
            }
        }

        public override async Task CloseAsync(CancellationToken cancellationToken, bool forceClose = false)
        {
            // Callers' ordinary close requests are ignored so the port stays open between
            // exchanges; only forceClose really closes it.
            if (!forceClose)
                return; // Close is ignored unless forceClose is set

            await _barrier.WaitAsync(cancellationToken);
            try
            {
                await CloseAsyncInternal(cancellationToken);
            }
            finally
            {
                _barrier.Release();
            }
        }

        private async Task CloseAsyncInternal(CancellationToken cancellationToken)
        {
            await base.CloseAsync(cancellationToken, true);
            AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
        }

        /// <summary>
        /// async void because the timer needs a void callback; any exception is absorbed by the
        /// catch, which re-arms the timer while the port is still open. A 10 ms wait is used so a
        /// busy port just gets checked again one second later.
        /// </summary>
        private async void TimerCloseCb(object state)
        {
            bool restartTimer = true;

            if (_barrier.Wait(10))
            {
                try
                {
                    // Closes once the busy mark is more than one second in the past.
                    if (IsOpen && Ticks.TimedOut(_lastComTime, 1000))
                    {
                        restartTimer = false;
                        await CloseAsyncInternal(default);
                    }

                    // If the port is already closed, the timer is not re-armed, so checking stops
                    // until the next successful open.
                    if (!IsOpen && restartTimer)
                    {
                        restartTimer = false;
                        await CloseAsyncInternal(default);
                    }
                }
                catch { restartTimer = IsOpen; }
                finally
                {
                    _barrier.Release();
                }
            }
            else
            {
                restartTimer = true;
            }

            if (restartTimer)
                _closeTimer.Change(1000, Timeout.Infinite);
        }

        // Quickly shut down serial port when application is exited.
        // Otherwise, wait for serial timeout (usually 1 second),
        // when sitting in the middle of a packet.
        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Moving the busy mark 5 seconds back makes the callback treat the port as idle and
            // close it at once.
            _lastComTime -= 5000;
            TimerCloseCb(null);

            // The callback returns at its first await and skips a port that a running exchange
            // holds; taking the barrier waits for either to end (at most 5 seconds), and a port
            // still open is closed here, since the process may end once this handler returns.
            if (_barrier.Wait(5000))
            {
                try { if (IsOpen) CloseAsyncInternal(default).Wait(); }
                catch { }
                finally { _barrier.Release(); }
            }
            _closeTimer.Dispose();
        }
    }
}
