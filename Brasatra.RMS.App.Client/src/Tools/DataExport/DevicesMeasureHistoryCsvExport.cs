/*
 * Turns one device's measure history into semicolon-separated CSV text and passes it to the
 * platform service to save. ExportCsv fetches the history from the view model, has CreateCsvLines
 * write a header row and one row per timestamp, and encodes the text as Latin-1 into a memory
 * stream named "<serial>.csv". GetTypeName labels the columns with a localized name, an optional
 * number and a unit. The caller gets a success flag and a localized message.
 */
using System.Text;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using wDevicePortable.Driver.Enums;

namespace Brasatra.RMS.App.Client.Tools.DataExport
{
    internal class DevicesMeasureHistoryCsvExport
    {
        private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _appLocalizer;
        private readonly UnitConverter.UnitConverter _unitConverter;
        private readonly IDevicePlatformService _platformService;
        private readonly DevicesMeasureHistoryViewModel _history;

        public DevicesMeasureHistoryCsvExport(IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> appLocalizer,
            UnitConverter.UnitConverter unitConverter, IDevicePlatformService platformService,
            DevicesMeasureHistoryViewModel history)
        {
            _appLocalizer = appLocalizer;
            _unitConverter = unitConverter;
            _platformService = platformService;
            _history = history;
        }

        /// <summary>
        /// A null history returns (false, NoData) before anything is built. Any exception while
        /// building or saving returns false with the generic localized error.
        /// </summary>
        public async Task<(bool Success, string Message)> ExportCsv(int serial)
        {
            var history = await _history.GetHistory(serial);
            if (history == null)
            {
                return (false, _appLocalizer["Common.NoData"]);
            }

            var result = false;
            var message = string.Empty;

            try
            {
                var csvLines = CreateCsvLines(history);

                // The stream stays open until the method returns, after SaveFile has read it.
                await using Stream st = new MemoryStream(Encoding.Latin1.GetBytes(csvLines));


                var fileName = $"{serial}.csv";
                (bool? success, string? filePath, string? technicalError) = await _platformService.SaveFile(fileName, st);

                // A null success counts as saved. If success is false and no path came back, the
                // message stays empty and the result stays false.
                if (success ?? true)
                {
                    message = _appLocalizer["Logfile.FileSaveSuccess", filePath ?? fileName];
                    result = true;
                }
                else if (filePath != null)
                {
                    message = $"{_appLocalizer["Logfile.FileSaveError"]}: {technicalError}";
                }
            }
            catch
            {
                message = _appLocalizer["Common.ErrorOccured"];
            }

            return (result, message);
        }

        private string CreateCsvLines(DevicesMeasureHistoryViewModel.DeviceHistory history)
        {
            var csvbuilder = new StringBuilder();
            // This first line tells spreadsheet programs that ';' is the column separator.
            csvbuilder.AppendLine("sep=;");

            // Keeps one type per history value, in the same order, so index i here matches the
            // ValueIndex keys in recs.
            var measurePointTypes = history.Values.Select(v => v.Type).ToList();
            // Maps each timestamp to a dictionary from value index to reading. For example, values
            // 0 and 1 that both have a point at 10:00 give {10:00: {0: a, 1: b}}. If one value has
            // two points with the same timestamp, the inner ToDictionary throws, and ExportCsv
            // turns that into the generic error.
            var recs = history.Values.SelectMany((value, valueIndex) => value.Data.Select(
                    (valueDataEntry, _) => new { ValueIndex = valueIndex, valueDataEntry.TimeStampUtc, valueDataEntry.Value }))
                .GroupBy(k => k.TimeStampUtc).ToDictionary(g => g.Key,
                    g => g.ToDictionary(ge => ge.ValueIndex, ge => ge.Value));


            csvbuilder.Append((string)_appLocalizer["Logfile.Date"] + ";");

            // Counts the columns of each type written so far, which gives the header numbering.
            var typeCounts = new Dictionary<MeasurePointType, int>();
            foreach (var measurePointType in measurePointTypes)
            {
                if (measurePointType == MeasurePointType.None)
                {
                    continue;
                }

                // For types [T, T, H] the headers become "T #1 [u]", "T #2 [u]" and "H [u]". Only
                // types that occur more than once get a number.
                var totalCountForType = measurePointTypes.Count(t => t == measurePointType);
                var counterForType = typeCounts.GetValueOrDefault(measurePointType, 0);

                csvbuilder.Append(GetTypeName(measurePointType, counterForType, totalCountForType > 1));
                csvbuilder.Append(';');

                //increase counter for each encountered type for header numbering
                typeCounts[measurePointType] = counterForType + 1;
            }

            csvbuilder.AppendLine();

            foreach (var recEntry in recs)
            {
                // The UTC key is converted to local time and written in the current culture's date
                // format.
                csvbuilder.Append(recEntry.Key.ToLocalTime());
                csvbuilder.Append(';');

                // None-type values are skipped here just as in the header, so the cells line up
                // with their columns. A value with no point at this timestamp is formatted from
                // NaN.
                for (var i = 0; i < measurePointTypes.Count; i++)
                {
                    var type = measurePointTypes[i];
                    if (type == MeasurePointType.None)
                    {
                        continue;
                    }

                    var pval = _unitConverter.Format(recEntry.Value.GetValueOrDefault(i, float.NaN), type);
                    csvbuilder.Append($"{pval};");
                }

                csvbuilder.AppendLine();
            }

            return csvbuilder.ToString();
        }

        /// <summary>
        /// The zero-based index becomes a one-based "#n" suffix, and the unit from the converter is
        /// added in brackets.
        /// </summary>
        private string GetTypeName(MeasurePointType measurePointType, int index, bool addIndex)
        {
            var name = _appLocalizer[$"Parameter.{measurePointType}"] ?? measurePointType.ToString();

            if (addIndex)
            {
                name += $" #{index + 1}";
            }

            name += " [" + _unitConverter.GetUnit(measurePointType) + "]";

            return name;
        }
    }
}
