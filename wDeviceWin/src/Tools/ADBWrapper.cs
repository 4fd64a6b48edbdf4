/*
 * Runs the adb executable at ADB_PATH and turns its text output into results, such as device lists
 * and Success checks. Every method goes through RunAdbCommand, which starts the process, gathers
 * stdout into the static _ProcOutString through an event handler, waits for exit and returns the
 * gathered text. ADB_PATH must be set before any call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace wDeviceWin.Tools
{
    public static class ADBWrapper
    {
        /// <summary>
        /// Shared between RunAdbCommand and the output handler; it is cleared at the start of each
        /// command, so a call returns only its own process's lines.
        /// </summary>
        static string _ProcOutString = string.Empty;

        public static string ADB_PATH { get; set; }

        public class ADBDevice
        {
            public string Serial { get; set; }
            public string Description { get; set; }
        }

        public static List<ADBDevice> ListDevices()
        {
            List<ADBDevice> ret = new List<ADBDevice>();

            var str = RunAdbCommand("devices");
            if (str != null)
            {
                var lines = str.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // Starts at 1 to skip the header line that adb prints first; each later line is
                // serial, tab, state, e.g. "emulator-5554\tdevice" gives Serial "emulator-5554"
                // and Description "device".
                for (int i = 1; i < lines.Length; i++)
                {
                    // Read serial and state
                    var parts = lines[i].Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    // Create device and add to list
                    ADBDevice dev = new ADBDevice() { Serial = parts[0], Description = parts[1] };
                    ret.Add(dev);
                }
            }

            return ret;
        }

        public static bool ClearPackage(string packageName)
        {
            // Only letters, digits, underscore and dot pass, e.g. "com.x;rm" returns false and
            // runs no adb command.
            if (!IsValidPackageName(packageName)) return false;

            var str = RunAdbCommand($"shell pm clear {packageName}");

            // Only output that is exactly "Success" after trimming counts; null output gives
            // false.
            return string.Equals(str?.Trim(), "Success");
        }

        public static bool UninstallPackage(string packageName)
        {
            if (!IsValidPackageName(packageName)) return false;

            var str = RunAdbCommand($"shell pm uninstall {packageName}");

            return string.Equals(str?.Trim(), "Success");
        }

        public static bool InstallPackage(string apkPath)
        {
            var str = RunAdbCommand($"install \"{apkPath}\"");

            // Any output containing "Success" counts here, so other lines around it do not fail
            // the check.
            return str?.Trim().Contains("Success") ?? false;
        }

        public static string GetAndroidId()
        {
            var str = RunAdbCommand("shell settings get secure android_id");

            if (str.Contains("not found"))
                return null;
            return str.Trim();
        }

        public static bool SetMarketAppsOnly(bool enable)
        {
            var str = RunAdbCommand($"shell settings put secure install_non_market_apps {(enable ? 1 : 0)}");

            // True only when the trimmed output is empty; any printed text counts as failure.
            return str.Trim().Equals(string.Empty);
        }

        public static bool SetMarketAppsOnly2(bool enable)
        {
            var str = RunAdbCommand($"shell exec app_process /system/bin com.android.commands.settings.SettingsCmd put secure install_non_market_apps {(enable ? 1 : 0)}");

            return str.Trim().Equals(string.Empty);
        }

        public static void StartActivity(string activityFullName, params Tuple<string, string>[] extras)
        {
            var command = $"shell am start -n {activityFullName}";

            if (extras != null && extras.Length > 0)
            {
                foreach (var extra in extras)
                {
                    // Each extra adds "-e key value", e.g. ("mode","demo") gives "shell am start
                    // -n pkg/.Main -e mode demo".
                    command = $"{command} -e {extra.Item1} {extra.Item2}";
                }
            }

            RunAdbCommand(command);
        }

        public static string GetLogcat(string param)
        {
            return RunAdbCommand($"logcat -d {param}");
        }

        private static bool IsValidPackageName(string packageName)
        {
            return packageName != null && Regex.IsMatch(packageName, "^[A-Za-z0-9_.]+$");
        }

        static string RunAdbCommand(string arg)
        {
            _ProcOutString = string.Empty;
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = ADB_PATH;
            startInfo.Arguments = arg;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            // UseShellExecute must be false for stdout redirection to be allowed.
            using (Process exeProcess = Process.Start(startInfo))
            {
                // The handler is attached before BeginOutputReadLine so that no line is missed;
                // the parameterless WaitForExit also waits for redirected output to be fully
                // handled, so the buffer is complete on return.
                exeProcess.OutputDataReceived += ExeProcess_OutputDataReceived;
                exeProcess.BeginOutputReadLine();
                exeProcess.WaitForExit();
            }
            return _ProcOutString;
        }

        private static void ExeProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null Data marks the end of the stream and adds nothing; other lines are trimmed at
            // the end and then followed by a newline.
            if (e.Data != null)
            {
                _ProcOutString += e.Data.TrimEnd();
                _ProcOutString += Environment.NewLine;
            }
        }
    }
}
