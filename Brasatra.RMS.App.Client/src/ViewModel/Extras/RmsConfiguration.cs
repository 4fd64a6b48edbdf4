using Brasatra.RMS.App.Lib.ConfigurationStore.Attributes;
using System.Security.Cryptography;
using System.Text;
using System.IO.Hashing;

namespace Brasatra.RMS.App.Client.ViewModel.Extras
{
    /// <summary>Holds the persisted list of saved RMS connection profiles and the last used one.</summary>
    public class RmsConfiguration
    {
        /// <summary>Name of the most recently used RMS configuration.</summary>
        public string? LastUsedRms { get; set; }
        /// <summary>All saved RMS connection profiles.</summary>
        public List<RmsConnectionData> Configurations { get; set; } = [];
    }

    /// <summary>Represents a single RMS server connection profile with credentials.</summary>
    public class RmsConnectionData
    {
        private readonly string _rmsCloudUserUrl = "https://monitoring-cloud.example/rms";
        private readonly string _rmsCloudDeviceUrl = "https://monitoring-cloud.example/wService";

        /// <summary>
        /// Empty until OnAfterLoad runs, so a profile created in memory never matches and always
        /// has its token cleared on save.
        /// </summary>
        private string _tokenDiscardCheckHash = string.Empty;

        /// <summary>Friendly display name of this configuration.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// When set to <c>true</c> the user and device URLs are overwritten
        /// with the cloud endpoints.
        /// </summary>
        public bool IsCloud
        {
            get { return _isCloud; }
            set
            {
                _isCloud = value;
                // Setting false leaves the cloud URLs in place; only true rewrites them.
                if (value)
                {
                    RmsUserUrl = _rmsCloudUserUrl;
                    RmsDeviceUrl = _rmsCloudDeviceUrl;
                }
            }
        }
        private bool _isCloud = false;

        /// <summary>Base URL of the RMS user API.</summary>
        public string RmsUserUrl { get; set; } = string.Empty;
        /// <summary>Base URL of the RMS device service API.</summary>
        public string RmsDeviceUrl { get; set; } = string.Empty;
        /// <summary>RMS company / account name.</summary>
        public string RmsCompany { get; set; } = string.Empty;
        /// <summary>RMS user login name.</summary>
        public string RmsUserName { get; set; } = string.Empty;
        /// <summary>RMS user password (marked as secret in storage).</summary>
        [SecretString]
        public string RmsPassword { get; set; } = string.Empty;
        /// <summary>Cached API token (marked as secret in storage).</summary>
        [SecretString]
        public string RmsApiToken { get; set; } = string.Empty;
        /// <summary>Index of the last selected group within this RMS connection.</summary>
        public int LastUsedGroup { get; set; }

        /// <inheritdoc/>
        public override string? ToString() => Name;

        /// <summary>Computes a token-discard check hash after the configuration has been loaded.</summary>
        public void OnAfterLoad()
        {
            // Must run after deserialisation fills the properties, otherwise the snapshot reflects
            // empty defaults.
            _tokenDiscardCheckHash = CreateTokenRelevantSettingsHash();
        }

        /// <summary>Clears the cached API token if the URL, company or username has changed since loading.</summary>
        public void OnBeforeSave()
        {
            // The device URL and password are not part of the hash, so changing only those keeps
            // the cached token.
            if (!string.Equals(CreateTokenRelevantSettingsHash(), _tokenDiscardCheckHash))
            {
                RmsApiToken = string.Empty;
            }
        }

        /// <summary>Resets this configuration to its default "Cloud" values with the given display name.</summary>
        public void SetToDefault(string defaultName)
        {
            Name = defaultName;
            // Set after Name so the cloud URLs overwrite any earlier values; the token is not
            // cleared here.
            IsCloud = true;
            RmsCompany = string.Empty;
            RmsUserName = string.Empty;
            RmsPassword = string.Empty;
        }

        /// <summary>Returns <c>true</c> when this configuration still holds the default (empty cloud) values.</summary>
        public bool IsDefault(string defaultName)
        {
            return Name == defaultName &&
                    string.IsNullOrWhiteSpace(RmsCompany) &&
                    string.IsNullOrWhiteSpace(RmsUserName) &&
                    string.IsNullOrWhiteSpace(RmsPassword);
        }

        /// <summary>
        /// Derives the device service URL from the scheme, host and port of the user URL
        /// with the path "/wService" and updates <see cref="RmsDeviceUrl"/>.
        /// </summary>
        public void SetDefaultDeviceService()
        {
            RmsDeviceUrl = GetDefaultDeviceServiceUrl();
        }

        private string GetDefaultDeviceServiceUrl()
        {
            try
            {
                var uri = new Uri(RmsUserUrl);
                var port = (uri.Port == 80 || uri.Port == 443) ? string.Empty : ":" + uri.Port;
                return $"{uri.Scheme}://{uri.Host}{port}/wService";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private string CreateTokenRelevantSettingsHash()
        {
            // Plain concatenation without separators, so "ab"+"c" and "a"+"bc" hash the same.
            var settings = RmsUserUrl + RmsCompany + RmsUserName;
            // XxHash32 yields 4 bytes, formatted as hex pairs joined by dashes, for example
            // "0A-1B-2C-3D".
            return string.Join("-", XxHash32.Hash(Encoding.UTF8.GetBytes(settings)).Select(x => x.ToString("X2")));
        }
    }
}
