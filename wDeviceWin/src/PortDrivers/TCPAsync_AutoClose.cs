using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers;

/// <summary>
/// TCP port that closes itself when idle or when the peer drops the connection. All I/O and the
/// idle check are serialized by _barrier.
/// </summary>
public class TCPAsync_AutoClose : TCPAsync
{
    private readonly Timer _closeTimer;
    private int _lastComTime = 0;
    private readonly SemaphoreSlim _barrier = new SemaphoreSlim(1, 1);

    public TCPAsync_AutoClose(int hnd, string address) : base(hnd, address)
    {
        // The timer is created stopped and is armed only by a successful open.
        _closeTimer = new Timer(TimerCloseCb);
    }

    public override async Task<Port.OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
    {
        await _barrier.WaitAsync(cancellationToken);

        try
        {
            var result = await base.OpenAsync(maxWait, cancellationToken);
            if (result is Port.OpenResult.OK)
            {
                _closeTimer.Change(5000, Timeout.Infinite);

                // Runs a final close check at process exit so that the connection is not left
                // open; subscribed while the port is open only, CloseAsyncInternal unsubscribes.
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
            // The port counts as busy until the read timeout expires. The idle close then fires 1
            // s after that deadline.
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
        // Ordinary close requests are ignored. Only a forced close or the idle timer closes the
        // socket, which lets callers reuse one connection.
        if (forceClose is false) return;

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
    /// Closes without taking _barrier, so callers must already hold it. Taking it here would
    /// deadlock because SemaphoreSlim is not reentrant.
    /// </summary>
    private async Task CloseAsyncInternal(CancellationToken cancellationToken)
    {
        await base.CloseAsync(cancellationToken, forceClose: true);
        AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
    }

    /// <summary>
    /// async void is required by the Timer callback signature. Exceptions from the close are caught
    /// inside the method, and the timer is re-armed while the port is still open.
    /// </summary>
    private async void TimerCloseCb(object? state)
    {
        bool restartTimer = true;

        // Waits only 10 ms so that a long read or write is never blocked. A busy port simply gets
        // rechecked 1 s later.
        if (_barrier.Wait(10))
        {
            try
            {
                if (IsOpen && Ticks.TimedOut(_lastComTime, 1000))
                {
                    restartTimer = false; await CloseAsyncInternal(CancellationToken.None);
                }

                if (IsInvalid())
                {
                    restartTimer = false; await CloseAsyncInternal(CancellationToken.None);
                }

                // The timer stops whenever the socket is closed. OpenAsync re-arms it, so no
                // checks run while the port is closed.
                if (IsOpen is false && restartTimer)
                {
                    restartTimer = false; await CloseAsyncInternal(CancellationToken.None);
                }

            }
            catch { restartTimer = IsOpen; }
            finally { _barrier.Release(); }
        }
        else
        {
            // if we can't enter, ignore this run of the timer
            restartTimer = true;
        }

        if (restartTimer) _closeTimer.Change(1000, Timeout.Infinite);
    }

    private bool IsInvalid()
    {
        if (IsOpen is false) return false;
        // Readable but with 0 bytes available means the peer has closed the connection.
        if (_socket.Poll(1, SelectMode.SelectRead) && _socket.Available == 0) return true;
        if (_socket.Connected is false) return true;

        return false;
    }

    private void CurrentDomain_ProcessExit(
            object? sender,
            EventArgs e)
    {
        // Pushes the last activity 5 s into the past so the idle test is certain to pass and the
        // exit-time check closes the socket.
        _lastComTime -= 5000;
        TimerCloseCb(null);

        // The callback returns at its first await and skips a port that a running exchange holds;
        // taking the barrier waits for either to end (at most 5 s), and a port still open is closed
        // here, since the process may end once this handler returns.
        if (_barrier.Wait(5000))
        {
            try { if (IsOpen) CloseAsyncInternal(CancellationToken.None).Wait(); }
            catch { /* ignore */ }
            finally { _barrier.Release(); }
        }
        _closeTimer.Dispose();
    }
}
