/*
 * Wraps the asynchronous FTDI USB port so that it closes itself once idle. Every open, read, write
 * and forced close waits on one single-slot semaphore, so only one runs at a time and the timer
 * can never close the port during an exchange. Each read or write stores a deadline in
 * _lastComTime. A one-shot timer, armed 5 s after a fresh open and then re-armed every second,
 * closes the port once Ticks.TimedOut(_lastComTime, 1000) holds. Ordinary CloseAsync calls are
 * ignored, and a ProcessExit handler closes the port if it is still open when the process ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using static wDevicePortable.PortDriver.Port;

namespace wDeviceWin.PortDrivers
{
    public class USB_FTDIAsync_AutoClose : USB_FTDIAsync
    {
        private readonly Timer _closeTimer;
        private readonly SemaphoreSlim _barrier = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Holds the Environment.TickCount value at which the current operation is expected to end;
        /// for example, a read with a 2000 ms timeout at tick 100000 stores 102000.
        /// </summary>
        private int _lastComTime;

        public USB_FTDIAsync_AutoClose(int hnd, string address)
            : base(hnd, address)
        {
            // The single-argument Timer constructor creates a disarmed timer, so no callback runs
            // before the first fresh open.
            _closeTimer = new Timer(TimerCloseCb);
        }

        public override async Task<OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
        {
            await _barrier.WaitAsync(cancellationToken);
            try
            {
                var openResult = await base.OpenAsync(maxWait, cancellationToken);
                // When the port was already open, the timer keeps its current schedule.
                if (openResult == OpenResult.NewlyOpened)
                {
                    // Period Infinite makes it fire once; TimerCloseCb decides whether to re-arm
                    // it.
                    _closeTimer.Change(5000, Timeout.Infinite);

                    // Subscribed while the port is open only; CloseAsyncInternal unsubscribes.
                    AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
                    AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
                }

                return openResult;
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
                // Pushing the deadline out by the read timeout keeps a long read from counting as
                // idle time.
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
                // Writes take no timeout, so a fixed 1000 ms is allowed.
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
            // A close without forceClose is a no-op: the port stays open until it goes idle or a
            // forced close comes.
            if (!forceClose)
            {
                return;
            }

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

        /// <summary>
        /// The caller must already hold _barrier; this method never takes it, since the timer and
        /// exit handler call it while holding it.
        /// </summary>
        private async Task CloseAsyncInternal(CancellationToken cancellationToken)
        {
            await base.CloseAsync(cancellationToken, true);
            AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
        }

        private async void TimerCloseCb(object state)
        {
            var restartTimer = true;

            // The callback waits only 10 ms for the semaphore; a busy port just gets a retry one
            // second later.
            if (_barrier.Wait(10))
            {
                try
                {
                    if (IsOpen && Ticks.TimedOut(_lastComTime, 1000))
                    {
                        restartTimer = false;
                        await CloseAsyncInternal(default);
                    }

                    // A port already found closed is still passed through CloseAsyncInternal so
                    // the ProcessExit subscription is removed; restartTimer stops this from
                    // running right after the idle close above.
                    if (!IsOpen && restartTimer)
                    {
                        restartTimer = false;
                        await CloseAsyncInternal(default);
                    }
                }
                catch
                {
                    // The timer stays armed while the port is still open.
                    restartTimer = IsOpen;
                }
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
            {
                // A timer that is not re-armed stays idle until the next fresh open arms it again.
                _closeTimer.Change(1000, Timeout.Infinite);
            }
        }

        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Moving the deadline 5000 ms into the past makes the idle check pass at once; for
            // example, 102000 becomes 97000.
            _lastComTime -= 5000;
            TimerCloseCb(null);

            // The callback returns at its first await and skips a port that a running exchange
            // holds; taking the barrier waits for either to end (at most 5 seconds), and a port
            // still open is closed here, since the process may end once this handler returns.
            if (_barrier.Wait(5000))
            {
                try
                {
                    if (IsOpen)
                    {
                        CloseAsyncInternal(default).Wait();
                    }
                }
                catch
                {
                }
                finally
                {
                    _barrier.Release();
                }
            }
            _closeTimer.Dispose();
        }
    }
}
