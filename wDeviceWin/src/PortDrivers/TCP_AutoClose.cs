/*
 * Wraps the TCP port so that an open connection closes itself once traffic has been idle past its
 * deadline, or once the peer has dropped it. Read and Write set _LastComTime to a deadline, and
 * Open arms a one-shot timer for 5 s. Each timer run either closes the port or re-arms for 1 s,
 * all under the _Sync lock, so a close cannot interleave with an exchange. Close() does nothing;
 * only Close(true) closes at once.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers;

public class TCP_AutoClose : TCP
{
    protected Timer _CloseTimer;
    /// <summary>
    /// Holds the tick count by which the current exchange should be finished: now plus the read
    /// timeout, or now plus 1000 ms for a write.
    /// </summary>
    protected int _LastComTime;

    private object _Sync;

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

    public TCP_AutoClose(int hnd, string address) : base(hnd, address)
    {
        _CloseTimer = new Timer(TimerCloseCb);
        _Sync = new object();
    }

    public override Port.OpenResult Open(int maxWait)
    {
        lock (_Sync)
        {
            var res = base.Open(maxWait);

            if (res is Port.OpenResult.OK)
            {
                _CloseTimer.Change(5000, Timeout.Infinite);

                // Subscribed while the port is open only; the timer callback unsubscribes once it
                // stops.
                AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
                AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            }
            return res;
        }
    }

    public override void Close()
    {
    }

    public override void Close(bool forcedClose)
    {
        if (forcedClose) InternalClose();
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

    private bool IsInvalid()
    {
        if (IsOpen is false) return false;
        // A socket that polls as readable but has nothing to read has had its connection closed by
        // the peer.
        if (_Socket.Poll(1, SelectMode.SelectRead) && _Socket.Available == 0) return true;
        if (_Socket.Connected is false) return true;

        return false;
    }

    protected virtual void TimerCloseCb(
            object? state)
    {
        lock (_Sync)
        {
            var restartTimer = true;

            try
            {
                if (IsOpen && Ticks.TimedOut(_LastComTime, 1000))
                {
                    restartTimer = false; InternalClose();
                }

                if (IsInvalid())
                {
                    restartTimer = false; InternalClose();
                }

                // This also stops the timer, via InternalClose, when the port was already closed
                // some other way.
                if (IsOpen is false && restartTimer)
                {
                    restartTimer = false; InternalClose();
                }
            }
            catch (Exception) { restartTimer = IsOpen; } // closing and opening as disconnect might cause exceptions

            if (restartTimer) _CloseTimer.Change(1000, Timeout.Infinite);
            else AppDomain.CurrentDomain.ProcessExit -= CurrentDomain_ProcessExit;
        }
    }

    private void CurrentDomain_ProcessExit(
            object? sender,
            EventArgs e)
    {
        // Shifts the deadline 5 s into the past, so the idle check in TimerCloseCb closes an open
        // port at once.
        _LastComTime -= 5000;
        TimerCloseCb(null);
        _CloseTimer.Dispose();
    }
}
