using Microsoft.Extensions.Localization;
using wDevicePortable.PortDriver;

namespace Brasatra.RMS.App.Client.Extensions
{
    /// <summary>
    /// Extensions for the Microsoft StringLocalizer
    /// </summary>
    public static class StringLocalizerRoModbusStatusExtensions
    {
        /// <summary>
        /// Use this method to get a localized error status message from the resources.
        /// For some statuses the method expects that the resource file has a key with the format "Common.{status}".
        /// For example, if the status is RoModbusProtocoll.Status.TimeOut, then the method will look for the key
        /// "Common.TimeOut" in the resource file and return the corresponding localized message.
        /// All other statuses return the default string.
        /// </summary>
        /// <param name="localizer">The string localizer instance.</param>
        /// <param name="status">The RoModbusProtocoll status to get the localized message for.</param>
        /// <param name="defaultString">The default string to return if no localized message is found for the status.</param>
        /// <returns>The localized error message for the status, or the default string if not found.</returns>
        public static string GetErrorStatusText(this IStringLocalizer localizer, RoModbusProtocoll.Status status, string defaultString)
        {
            // Only four statuses map to resource keys; every other status returns defaultString
            // without looking anything up.
            switch(status)
            {
                case RoModbusProtocoll.Status.ConnectionFailed:
                    // This case and the next use fixed keys; the Valid status maps to "Common.Ok"
                    // rather than to "Common.Valid".
                    return localizer["Common.ConnectionFailed"];
                case RoModbusProtocoll.Status.Valid:
                    return localizer["Common.Ok"];
                case RoModbusProtocoll.Status.TimeOut:
                case RoModbusProtocoll.Status.CheckSumErr:
                    // The key is built from the enum name, for example "Common.CheckSumErr", so
                    // renaming these enum members also changes the resource keys they look up.
                    return localizer[$"Common.{status}"];
                default:
                    return defaultString;
            }
        }
    }
}
