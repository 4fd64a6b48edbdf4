/*
 * Measures total CPU usage as a percentage, with the method chosen by operating system. On Linux
 * it runs top twice, one second apart, and parses either a BusyBox or a procps summary line. On
 * Windows it reads a lazily created performance counter that is shared across calls. Any other OS
 * yields NaN, and the counter is disposed at process exit.
 */
using System.Diagnostics;
using System.Runtime.Versioning;

namespace Brasatra.RMS.Utilities.SystemUsage;

public static class CpuUsage
{
    /// <summary>
    /// These flags are set once in the static constructor, and the guard attributes let the
    /// analyzer accept platform-only calls behind them.
    /// </summary>
    [SupportedOSPlatformGuard("windows")]
    private static readonly bool _isWindows;

    [SupportedOSPlatformGuard("linux")]
    private static readonly bool _isLinux;

    private static PerformanceCounter? _performanceCounter;

    static CpuUsage()
    {
        _isWindows = OperatingSystem.IsWindows();
        _isLinux = OperatingSystem.IsLinux();

        AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
    }

    public static double GetCpuUsagePercent()
    {
        // Linux is checked first, and the Windows branch is reached only when the OS is not Linux.
        if (_isLinux)
            return GetCpuUsageUnix();
        else if (_isWindows)
            return GetCpuUsageWindows();
        else
            return double.NaN;
    }

    [SupportedOSPlatform("linux")]
    public static double GetCpuUsageUnix()
    {
        ProcessStartInfo processStartInfo = new()
        {
            FileName = "/bin/bash",
            Arguments = "-c \"top -b -n 2 -d 1\"",
            RedirectStandardOutput = true,
        };

        using (Process process = Process.Start(processStartInfo))
        {
            List<string> lines = process.StandardOutput.ReadToEnd().Split(Environment.NewLine).ToList();
            string busyboxCpuLine = lines.LastOrDefault(l => l.StartsWith("CPU:"));
            string procpsCpuLine = lines.LastOrDefault(l => l.StartsWith("%Cpu(s):"));

            if (busyboxCpuLine != null)
            {
                // BusyBox format: "CPU: 5% usr 3% sys 0% nic 92% idle" splits on '%' into "5", "
                // usr 3", " sys 0" and so on. That gives user 5, system 3 and nice 0.
                var usagesStrs = busyboxCpuLine.Split(":", StringSplitOptions.None)[1]
                                               .Split('%', StringSplitOptions.None);

                double user = double.Parse(usagesStrs[0].Trim());
                double system = double.Parse(usagesStrs[1].Split("usr", StringSplitOptions.None)[1].Trim());
                double nice = double.Parse(usagesStrs[2].Split("sys", StringSplitOptions.None)[1].Trim());
                double total = user + system + nice;

                return total;
            }
            else if (procpsCpuLine != null)
            {
                // procps format: "%Cpu(s):  5.0 us,  3.0 sy,  0.0 ni, 92.0 id" splits on commas
                // into unit-suffixed numbers, giving a total of 8.0.
                string[] usagesStrs = procpsCpuLine.Split(":", StringSplitOptions.None)[1]
                                                   .Split(',');

                double user = double.Parse(usagesStrs[0].Replace("us", string.Empty).Trim());
                double system = double.Parse(usagesStrs[1].Replace("sy", string.Empty).Trim());
                double nice = double.Parse(usagesStrs[2].Replace("ni", string.Empty).Trim());
                double total = user + system + nice;

                return total;
            }
        }

        // Returns 0 when neither summary line appears in the output.
        return 0d;
    }

    [SupportedOSPlatform("windows")]
    public static double GetCpuUsageWindows()
    {
        if (_performanceCounter is null)
        {
            // The first call creates the counter, primes it and waits, so only the first call is
            // slow.
            _performanceCounter = new PerformanceCounter("Processor Information", "% Processor Utility", "_Total", true);

            // Initialization call to get actual values during next call to Process Manager
            _performanceCounter.NextValue();

            // Mandatory here to properly initialize counter;
            Thread.Sleep(500);
        }

        return _performanceCounter.NextValue();
    }

    private static void CurrentDomain_ProcessExit(object? sender, EventArgs e)
    {
        // Disposing here and clearing the field frees the counter when the process exits.
        _performanceCounter?.Dispose();
        _performanceCounter = null;
    }
}
