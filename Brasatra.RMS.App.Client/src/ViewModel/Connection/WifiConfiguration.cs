/*
 * Holds Wi-Fi channels with their passwords plus the name of the last chosen channel. Channels
 * compare equal and hash by Name alone.
 */
using Brasatra.RMS.App.Lib.ConfigurationStore.Attributes;

namespace Brasatra.RMS.App.Client.ViewModel.Connection
{
    public class WifiChannel
    {
        public string Name { get; set; } = string.Empty;

        public override string ToString() { return this.Name; }
        /// <summary>
        /// Password is ignored, so two entries with the same name but different passwords count as
        /// equal.
        /// </summary>
        public override bool Equals(object o) { return (o as WifiChannel)?.Name == this.Name; }
        public override int GetHashCode() { return Name?.GetHashCode() ?? 0; }

        [SecretString]
        public string Password { get; set; } = string.Empty;
    }

    public class WifiConfiguration
    {
        public IList<WifiChannel> Channels { get; set; } = [];
        public string LastSelectedChannel { get; set; } = string.Empty;
    }
}
