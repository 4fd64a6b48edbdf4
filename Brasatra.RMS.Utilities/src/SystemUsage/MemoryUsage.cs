/*
 * Reports physical memory in kilobytes by running a system command and parsing its text output.
 * The command is free on macOS or Linux and wmic on any other OS.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Brasatra.RMS.Utilities.SystemUsage;

public static class MemoryUsage
{
    public class MemoryMetricsKiloBytes
    {
        public double Total { get; set; }
        public double Used { get; set; }
        public double Free { get; set; }
        /// <summary>
        /// Gives Used as a percentage of Total, so 4,000 used of 16,000 gives 25.
        /// </summary>
        public double UsedPercent { get => Used / Math.Max(0, Total) * 100; }
    }

    public static MemoryMetricsKiloBytes GetMemoryUsage()
    {
        return IsUnix() ? GetUnixMetrics() : GetWindowsMetrics();
    }

    private static bool IsUnix()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ||
               RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }

    private static MemoryMetricsKiloBytes GetWindowsMetrics()
    {
        ProcessStartInfo processStartInfo = new()
        {
            FileName = "wmic",
            Arguments = "OS get FreePhysicalMemory,TotalVisibleMemorySize /Value",
            RedirectStandardOutput = true,
        };

        using (Process process = Process.Start(processStartInfo))
        {
            string output = process.StandardOutput.ReadToEnd();
            string[] lines = output.Trim().Split("\n");
            string[] freeMemoryParts = lines[0].Split("=", StringSplitOptions.RemoveEmptyEntries);
            string[] totalMemoryParts = lines[1].Split("=", StringSplitOptions.RemoveEmptyEntries);

            MemoryMetricsKiloBytes metrics = new MemoryMetricsKiloBytes
            {
                Total = Math.Round(double.Parse(totalMemoryParts[1]), 0),
                Free = Math.Round(double.Parse(freeMemoryParts[1]), 0)
            };
            // wmic gives only Total and Free, so Used is derived from them: 16,000 total minus
            // 12,000 free gives 4,000.
            metrics.Used = metrics.Total - metrics.Free;

            return metrics;
        }
    }

    private static MemoryMetricsKiloBytes GetUnixMetrics()
    {
        ProcessStartInfo processStartInfo = new()
        {
            FileName = "/bin/bash",
            Arguments = "-c \"free -k\"",
            RedirectStandardOutput = true,
        };

        using (Process process = Process.Start(processStartInfo))
        {
            string output = process.StandardOutput.ReadToEnd();
            string[] lines = output.Split("\n");
            string[] parts = lines[1].Split(" ", StringSplitOptions.RemoveEmptyEntries);

            return new MemoryMetricsKiloBytes
            {
                Total = double.Parse(parts[1]),
                Used = double.Parse(parts[2]),
                Free = double.Parse(parts[3])
            };
        }
    }
}
