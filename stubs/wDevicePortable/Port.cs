// Stand-in for the maker's device library wDevicePortable: port driver bases the 013 drivers derive from.
namespace wDevicePortable.PortDriver
{
    /// <summary>Common base of all port drivers; its nested types reach the drivers by inheritance.</summary>
    public abstract class Port
    {
        /// <summary>Result of an open; OK, Ok, Success and NewlyOpened are one value (the drivers use all four).</summary>
        public enum OpenResult { OK = 0, Ok = OK, Success = OK, NewlyOpened = OK, Error, Exception, PortException, NotFound }

        public static class Ticks
        {
            /// <summary>True once timeout ms have passed since startTicks (Environment.TickCount; wrap-safe, a future start is not timed out).</summary>
            public static bool TimedOut(int startTicks, int timeout) => unchecked(Environment.TickCount - startTicks) >= timeout;
        }
    }

    public abstract class PortBase : Port
    {
        protected PortBase(int hnd) { }
        public abstract string Address { get; }
        public abstract bool IsOpen { get; }
        public abstract OpenResult Open(int maxWait);
        public abstract void Close();
        public abstract void Close(bool forcedClose);
        public abstract int Write(byte[] data);
        public abstract int Read(int length, ref byte[] data, int timeout);
        public abstract byte[] ReadAvailable(int timeout);
        public abstract void SetConfig(string config);
        public virtual bool IsModubsTCP() => false;
    }

    public abstract class PortBaseAsync : Port
    {
        protected PortBaseAsync(int hnd) { }
        public abstract string Address { get; }
        public abstract bool IsOpen { get; }
        public abstract Task<OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken);
        public abstract Task CloseAsync(CancellationToken cancellationToken, bool forceClose = false);
        public abstract Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken);
        /// <summary>Returns exactly length bytes, or an empty array when they did not arrive within timeout ms.</summary>
        public abstract Task<byte[]> ReadAsync(int length, int timeout, CancellationToken cancellationToken);
        public abstract Task<byte[]> ReadAvailableAsync(int timeout, CancellationToken cancellationToken);
        public abstract void SetConfig(string config);
        public virtual bool IsModubsTCP() => false;
    }

    public static class StringHelper
    {
        public static int TryParseIntDef(string s, int def) => int.TryParse(s, out var v) ? v : def;
    }
}
