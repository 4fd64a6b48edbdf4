using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.ViewModel.Properties;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.Utilities.Extensions;
using Brasatra.RMS.Utilities.TPL;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using RmsResources = Brasatra.RMS.App.Lib.Resources.App;

namespace Brasatra.RMS.App.Client.Model
{
    /// <summary>
    /// Holds all user settings that will be stored on the device on which the app is running.
    /// </summary>
    public class SettingsData
    {
        /// <summary>
        /// Language of the app. It is provided as culture info LCID.
        /// </summary>
        public AppLanguagePropertyViewEnum AppLanguage { get; set; }

        /// <summary>
        /// Unit for the temperature values.
        /// </summary>
        public ClientEnums.TempUnit TempUnit { get; set; }

        /// <summary>
        /// Unit for the pressure values.
        /// </summary>
        public ClientEnums.PressureUnit PressureUnit { get; set; }

        /// <summary>
        /// Unit for the differential pressure values.
        /// </summary>
        public ClientEnums.DiffPressureUnit DiffPressureUnit { get; set; }

        /// <summary>
        /// Unit for the CO2 values.
        /// </summary>
        public ClientEnums.CO2Unit CO2Unit { get; set; }

        /// <summary>
        /// Unit for the humidity values as string.
        /// </summary>
        public string HumiUnit { get; set; } = "%rh";

        /// <summary>
        /// Backing field so every assignment, including the one made during deserialization, passes
        /// through the clamp in the setter.
        /// </summary>
        private int _decimals;
        /// <summary>
        /// How many digits will be shown after the decimal point.
        /// </summary>
        public int Decimals
        {
            get
            {
                return _decimals;
            }

            set
            {
                // Out-of-range input is clamped rather than rejected, for example 7 becomes 5 and
                // -1 becomes 0.
                _decimals = value.Limit(0, 5);
            }
        }

        /// <summary>
        /// How long measure history is stored.
        /// </summary>
        public ClientEnums.KeepHistoryDuration KeepHistoryDuration { get; set; }

        /// <summary>
        /// Turns a specific setting on or off. This setting controls the visibility of a Dialog that warns the
        /// user that the connection to WifiSetup on SoftAP will lose the Internet connection.
        /// </summary>
        public bool AutoConfirmDialogWarnConnectSoftApLoseInternet { get; set; }

        /// <summary>
        /// Turns a specific setting on or off. This setting controls the visibility of a Dialog that warns the user
        /// that the scanning for Wifi networks failed.
        /// </summary>
        public bool AutoConfirmDialogWifiScanFailed { get; set; }

        /// <summary>
        /// Minutes over which the trend is evaluated.
        /// </summary>
        public int TrendDurationMinutes { get; set; }

        /// <summary>
        /// Stability threshold in ratio (e.g. 0.1 = plus/minus 10 %). Meant to be between 0 and 1; it is not clamped.
        /// </summary>
        public float TrendStability { get; set; }

        #region Private Constructor

        /// <summary>
        /// This Constructor is used by the configuration store's serializer when creating a new class
        /// using the content of an existing json file.
        /// Must define a private constructor with no parameters so that the Serialization can create
        /// a partially constructed object that it will initialize with the deserialized data of the
        /// JSON property object.
        /// </summary>
        [JsonConstructor]
        private SettingsData()
        {
            // Value 0 stands for the system language: SetCultureFromSettings leaves the UI culture
            // unset when the LCID is 0.
            AppLanguage = new() { Value = 0 };
            TempUnit = ClientEnums.TempUnit.Celsius;
            // Assigned through the property, so the default also passes through the 0 to 5 clamp.
            Decimals = 2;
            KeepHistoryDuration = ClientEnums.KeepHistoryDuration.Hour1;
            TrendDurationMinutes = 10;
            TrendStability = 0.1f;
        }
        #endregion

        #region Language changed
        /// <summary>
        /// Event being raised if the language has changed.
        /// </summary>
        public event EventHandler? LanguageChanged;
        #endregion

        #region Language selector

        /// <summary>
        /// Displays supported languages in the UI.
        /// </summary>
        public class AppLanguagePropertyViewEnum : DynamicPropertyViewEnum
        {
            /// <summary>
            /// Gets all supported cultures from the app resources.
            /// These resx resources reside in project "Lib.Resources" (App.resx and its culture variants).
            /// </summary>
            public static void LoadSupportedCultures()
            {
                // Cultures are loaded once per process; later calls return at once because the
                // list is static and shared.
                if (SupportedCultures.Count != 0)
                {
                    return;
                }
                // The list is already empty at this point, so this call has no effect.
                SupportedCultures.Clear();

                ResourceManager manager = new(typeof(RmsResources));
                // Every culture known to the runtime is probed, so this loop runs once per
                // installed culture and only the ones with their own resource set are kept.
                foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
                {
                    try
                    {
                        // tryParents is false so a culture counts only if it has its own resource
                        // set, not one inherited from a parent culture such as the neutral one.
                        if (manager.GetResourceSet(culture, createIfNotExists: true, tryParents: false) is null)
                        {
                            continue; // Skip this culture, it means that the resource file does not exist for this culture.
                        }
                        // Cultures whose probe throws are silently skipped by the empty catch
                        // below.
                        SupportedCultures.Add(culture);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Is called on UI initialisation to get the language names from the resources.
            /// </summary>
            /// <param name="localizer">Resource language localizer</param>
            /// <returns>List of supported languages with key and value.</returns>
            public override Dictionary<int, string> GetEnumValues(IStringLocalizer localizer)
            {
                // Key 0 is the system language entry and always comes first; the other keys are
                // culture LCIDs and match AppLanguage.Value.
                Dictionary<int, string> languages = new()
                {
                    { 0, localizer["Common.SystemLanguage"] }
                };

                foreach (CultureInfo info in SupportedCultures)
                {
                    // For invariant language (independent) we will use the English value because this is the
                    // invariant Culture
                    if (info == CultureInfo.InvariantCulture)
                    {
                        // The invariant culture has no useful display name, so the English name is
                        // shown instead.
                        languages[info.LCID] = CultureInfo.GetCultureInfo("en").EnglishName;
                    }
                    else
                    {
                        // Writing by index means a duplicate LCID overwrites the earlier entry
                        // instead of throwing.
                        languages[info.LCID] = info.DisplayName ?? "";
                    }
                }
                return languages;
            }

            /// <summary>
            /// Cache for all supported cultures.
            /// These are the languages that we provide as resx resources.
            /// </summary>
            public static List<CultureInfo> SupportedCultures { get; } = [];
        }
        #endregion

        #region Loading and Saving

        /// <summary>
        /// Loads the application Settings as a Configuration using the specified store.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <returns>SettingsData.</returns>
        public static SettingsData LoadSettings(IConfigurationStore store)
        {
            // Cultures must be loaded before the stored language can be shown in the language
            // selector.
            AppLanguagePropertyViewEnum.LoadSupportedCultures();

            // Blocks the caller until the store has finished reading; the new instance supplies
            // the defaults from the private constructor.
            SettingsData data = AsyncHelper.RunSync(async () => await store.ReadConfigurationObject(new SettingsData()));

            // Applies the stored language to the UI culture as soon as the settings are loaded.
            data.SetCultureFromSettings();
            return data;
        }

        /// <summary>
        /// Saves the SettingsData object using the specified store to save it to the device.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <returns>Task.</returns>
        public async Task SaveSettings(IConfigurationStore store)
        {
            // The culture is applied before writing, so a language change takes effect even if the
            // write fails.
            SetCultureFromSettings();

            await store.WriteConfigurationObject(this);
        }
        #endregion

        #region Support Functions

        /// <summary>
        /// Gets the keep history duration time span.
        /// </summary>
        /// <returns>TimeSpan.</returns>
        public TimeSpan GetKeepHistoryDurationTimeSpan() =>
            KeepHistoryDuration switch
            {
                ClientEnums.KeepHistoryDuration.Min5 => TimeSpan.FromMinutes(5),
                ClientEnums.KeepHistoryDuration.Min15 => TimeSpan.FromMinutes(15),
                ClientEnums.KeepHistoryDuration.Min30 => TimeSpan.FromMinutes(30),
                ClientEnums.KeepHistoryDuration.Hour1 => TimeSpan.FromHours(1),
                ClientEnums.KeepHistoryDuration.Hour4 => TimeSpan.FromHours(4),
                ClientEnums.KeepHistoryDuration.Hour8 => TimeSpan.FromHours(8),
                ClientEnums.KeepHistoryDuration.Hour24 => TimeSpan.FromHours(24),
                _ => TimeSpan.FromHours(1),
            };

        private void SetCultureFromSettings()
        {
            // LCID 0 means the system language, so cultureInfo stays null in that case.
            int lcid = AppLanguage.Value;
            CultureInfo? cultureInfo = null;

            if (lcid != 0)
            {
                try
                {
                    // Throws for an unknown or unsupported LCID; the catch below turns that into
                    // the system-language fallback.
                    cultureInfo = CultureInfo.GetCultureInfo(lcid);
                }
                catch
                {
                    // Invalid LCID: fall back to the system language
                    cultureInfo = null;
                }
            }
            // The previous value may be null when the system language was in use, hence the
            // null-conditional comparison below.
            CultureInfo originalCulture = CultureInfo.DefaultThreadCurrentUICulture;
            // Default / System language
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

            // Cultures are compared by name, so a switch between null and a culture counts as a
            // change, while a switch to an equivalent culture instance does not.
            if (CultureInfo.DefaultThreadCurrentUICulture?.Name != originalCulture?.Name)
            {
                // Only raise the event if the language has changed
                LanguageChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
