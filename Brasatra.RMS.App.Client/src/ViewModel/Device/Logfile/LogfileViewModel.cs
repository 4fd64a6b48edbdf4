/*
 * Reads logged measurements from the single selected device, turns them into chart series and a
 * semicolon-separated CSV export, reads the device's audit trail events into a CSV file, and
 * deletes the device's log data after the user confirms. Read stores its result in _logData and
 * _deviceSerial, and GetLineChartOptions and SaveFile() work from that stored data, so a read has
 * to come first. Changing the device selection drops the stored data. IsReading and IsWriting mark
 * a running operation, and CancelRead stops the read that started most recently.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Dialog;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Lib.Charts;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.Utilities.Extensions;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.DeleteLogData;
using Microsoft.Maui.Platform;
using static wDevicePortable.PortDriver.RoModbusProtocoll;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Logfile;

public class LogfileViewModel : BaseViewModelConnected
{
    private readonly DevicesViewModel _devicesViewModel;
    private readonly IDevicePlatformService _platformService;
    private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _appLocalizer;
    private readonly UnitConverter _unitConverter;
    private readonly IDialogHelper _dialogHelper;

    /// <summary>
    /// Result of the last successful Read. It is null before any read, while a read runs, after a
    /// failed read and after the device selection changes.
    /// </summary>
    private wDevicePortable.Driver.Log.LogData? _logData;
    /// <summary>
    /// Serial of the device that produced _logData, used as the CSV file name in SaveFile().
    /// ClearChart does not reset it.
    /// </summary>
    private int _deviceSerial;

    /// <summary>
    /// Replaced at the start of every read, so CancelRead only affects the most recent read.
    /// </summary>
    private CancellationTokenSource? _readCancellationTokenSource;

    public LogfileViewModel(DevicesViewModel devicesViewModel, IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> appLocalizer,
        IDevicePlatformService platformService, UnitConverter unitConverter,
        ConnectionIndicatorViewModel connectionController, IDialogHelper dialogHelper) : base(connectionController)
    {
        _devicesViewModel = devicesViewModel;
        _appLocalizer = appLocalizer;
        // Lets a change of device selection discard log data that belongs to the previously
        // selected device.
        _devicesViewModel.PropertyChanged += DeviceViewModelOnPropertyChanged;
        _platformService = platformService;
        _unitConverter = unitConverter;
        _dialogHelper = dialogHelper;
    }

    /// <summary>
    /// False when there is no single selected device, because the null-conditional chain then
    /// yields null.
    /// </summary>
    public bool HasLogging => _devicesViewModel?.SingleSelectedDevice?.HasLogging == true;

    public bool HasAuditTrail => _devicesViewModel?.SingleSelectedDevice?.HasAuditTrail == true;

    public string TypeDescription
    {
        get => GetValue<string?>();
        set => SetValue(value);
    }

    public string DeviceSerial
    {
        get => GetValue<string?>();
        set => SetValue(value);
    }

    public string ReadStatus
    {
        get => GetValue<string?>();
        set => SetValue(value);
    }

    public bool IsReading
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool IsWriting
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public int? ReadProgress
    {
        get => GetValue<int?>();
        set => SetValue(value);
    }

    /// <summary>
    /// Buttons stay disabled while a read or write is running, or while the base class reports the
    /// device as not connectable.
    /// </summary>
    public bool ButtonDisabled => IsReading || IsWriting || !IsConnectable;

    /// <summary>
    /// Counts log entries that hold at least one key other than NoType and is true when that count
    /// is zero or nothing has been read. For example, three entries where only one has a
    /// temperature key give a count of 1, so the result is false. When the result is false, the
    /// attribute tells the compiler that _logData is not null.
    /// </summary>
    [MemberNotNullWhen(false, nameof(_logData))]
    public bool NoDataAvailable => (_logData?.Data?.Count(mv => mv.MeasureValues.Any(v => v.Key != MeasurePointType.NoType)) ?? 0) == 0;

    /// <summary>
    /// Reads measurements for the window from ten years ago until now (UTC). Progress arrives as a
    /// decimal and Convert.ToInt32 rounds it to the nearest integer, with ties going to the even
    /// value, so 42.5 becomes 42. Exceptions are shown in ReadStatus and are not rethrown.
    /// </summary>
    public async Task Read()
    {
        try
        {
            var device = _devicesViewModel.SingleSelectedDevice;
            if (device == null)
                return;

            // If the device check fails, nothing is read and the wrong-device text is shown
            // instead.
            if (!await device.CheckDeviceSerial())
            {
                ReadStatus = _appLocalizer["Common.WrongDevice"];
                return;
            }

            // Clearing before the read means a failed or cancelled read leaves no stale data for
            // the chart or for NoDataAvailable.
            _logData = null;
            ReadProgress = null;
            ReadStatus = _appLocalizer["Common.Reading"];
            IsReading = true;

            _readCancellationTokenSource = new CancellationTokenSource();

            var (status, logData) = await device.ReadLogData(DateTime.UtcNow.AddYears(-10), DateTime.UtcNow, _readCancellationTokenSource.Token, (decimal progress) =>
            {
                ReadProgress = Convert.ToInt32(progress);
            });

            if (status == Status.OK)
            {
                ReadStatus = string.Empty;
                _logData = logData;
                // The serial is stored only on success, so the saved file name always matches the
                // data it contains.
                _deviceSerial = device.Serial;

                // Nach dem Lesen prüfen, ob überhaupt Daten vorhanden sind
                if (NoDataAvailable)
                {
                    ReadStatus = _appLocalizer["Common.NoDataAvailable"];
                }
            }
            else
            {
                // A non-OK status after CancelRead counts as a user cancellation and clears the
                // status text. Any other non-OK status reports a communication error.
                if (_readCancellationTokenSource.IsCancellationRequested)
                {
                    ReadStatus = string.Empty;
                }
                else
                {
                    ReadStatus = _appLocalizer["Common.CommunicationError"];
                }
            }
        }
        catch (Exception ex)
        {
            ShowErrorMessage(ex);
        }
        finally
        {
            // Runs on every path. The early returns above happen before IsReading is set, so
            // setting it to false there changes nothing.
            IsReading = false;
        }
    }

    /// <summary>
    /// Reads the device event log and saves it as DeviceAuditTrail.csv. It never touches _logData,
    /// so the chart data stays as it was.
    /// </summary>
    public async Task ReadAuditTrail()
    {
        try
        {
            var device = _devicesViewModel.SingleSelectedDevice;
            if (device == null)
                return;

            if (!await device.CheckDeviceSerial())
            {
                ReadStatus = _appLocalizer["Common.WrongDevice"];
                return;
            }

            ReadProgress = null;
            ReadStatus = _appLocalizer["Common.Reading"];
            IsReading = true;

            // Either object can be null. The first one is read if it is not null, and otherwise
            // the second one is read. The second type gets a time window from ten years ago to one
            // day ahead.
            var eventDataObject = device.CreateSpecific<wDevicePortable.Driver.Event.EventData>();
            var eventDataObject2 = device.CreateSpecific<wDevicePortable.Driver.Event2.EventData2>();

            if (eventDataObject2 != null)
            {
                eventDataObject2.FromTime = DateTime.UtcNow.AddYears(-10);
                eventDataObject2.ToTime = DateTime.UtcNow.AddDays(1);
            }

            _readCancellationTokenSource = new CancellationTokenSource();

            var readResult = await device.Read(eventDataObject ?? (object?) eventDataObject2!, _readCancellationTokenSource.Token, (decimal progress) =>
            {
                ReadProgress = Convert.ToInt32(progress);
            });

            var status = readResult.Item1;
            if (status == Status.OK)
            {
                ReadStatus = string.Empty;
                // Both objects are passed in, and the CSV writer adds a section only for an object
                // that holds events.
                string csvData = GetAuditTrailCsvFile(eventDataObject, eventDataObject2);
                await SaveFile(csvData, "DeviceAuditTrail.csv");
            }
            else
            {
                ReadStatus = _appLocalizer["Common.CommunicationError"];
            }
        }
        catch (Exception ex)
        {
            ShowErrorMessage(ex);
        }
        finally
        {
            IsReading = false;
        }
    }

    /// <summary>
    /// Does nothing if no read has ever started. After a read has finished, it cancels a source
    /// that is no longer used.
    /// </summary>
    public void CancelRead()
    {
        _readCancellationTokenSource?.Cancel();
    }

    /// <summary>
    /// Returns a success flag and a localized message for the caller to display. The order is: user
    /// confirmation, then the device check, then the delete write. If the user declines, it returns
    /// false with an empty message.
    /// </summary>
    public async Task<(bool success, string message)> DeleteLogData()
    {
        bool result = false;
        string message;
        try
        {
            var device = _devicesViewModel.SingleSelectedDevice;
            if (device == null)
            {
                return (false, _appLocalizer["Common.NoDeviceSelected"]);
            }

            TextDialogWithHideOption.TextDialogWithHideOptions dialogOptions = new TextDialogWithHideOption.TextDialogWithHideOptions()
            {
                ButtonYesText = _appLocalizer["Common.Ok"],
                ButtonCancelText = _appLocalizer["Common.Cancel"],
                Text = _appLocalizer["Logfile.DeleteLoggDataPrompt"],
                Title = _appLocalizer["Logfile.DeleteLoggData"],
                ShowDoNotDisplayAnymore = false
            };
            TextDialogWithHideOption.TextDialogWithHideResult dialogResult = await _dialogHelper.ShowTextDialogWithHideOption(dialogOptions);
            if (!dialogResult.ButtonYesClicked)
            {
                return (false, string.Empty);
            }

            if (!await device.CheckDeviceSerial())
            {
                return (false, _appLocalizer["Common.WrongDevice"]);
            }

            IsWriting = true;

            // Prefers the TestDataClearDataLog command and falls back to DeleteLogDataData when
            // the device returns null for the first type.
            object? deleteLogDataObject = device.CreateSpecific<TestDataClearDataLog>();
            if (deleteLogDataObject == null)
            {
                deleteLogDataObject = device.CreateSpecific<DeleteLogDataData>();
            }

            Status status = await device.Write(deleteLogDataObject);
            if (status == Status.OK)
            {
                message = _appLocalizer["Logfile.DeleteSuccess"];
                result = true;
            }
            else
            {
                // Maps the status to localized error text and uses the generic communication error
                // as the fallback.
                message = _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.CommunicationError"]);
            }
        }
        catch (Exception)
        {
            // Any exception becomes a generic message. The finally block still resets IsWriting.
            message = _appLocalizer["Common.ErrorOccured"];
        }
        finally
        {
            IsWriting = false;
        }

        return (result, message);
    }

    /// <summary>
    /// Exports the last read log as "&lt;serial&gt;.csv", so serial 12345 gives "12345.csv". Before
    /// any read, the serial is 0 and the CSV is empty, which gives an empty "0.csv".
    /// </summary>
    public async Task<(bool success, string message)> SaveFile()
    {
        string csvData = GetCsvFile();
        string fileName = $"{_deviceSerial}.csv";
        return await SaveFile(csvData, fileName);
    }

    public async Task<(bool success, string message)> SaveFile(string csvData, string fileName)
    {
        bool result = false;
        string message = string.Empty;
        try
        {
            // Latin-1 encoding replaces characters outside that code page with '?'.
            var stream = new MemoryStream(Encoding.Latin1.GetBytes(csvData));

            await using (stream)
            {
                (bool? success, string? savedFile, string lastErrorMessage) = await _platformService.SaveFile(fileName, stream);

                // A null success counts as saved. The message names the path the platform reports,
                // or the requested name if no path comes back. If success is false and no path is
                // returned, the method returns false with an empty message.
                if (success ?? true)
                {
                    message = _appLocalizer["Logfile.FileSaveSuccess", savedFile ?? fileName];
                    result = true;
                }
                else if (savedFile != null)
                {
                    message = $"{_appLocalizer["Logfile.FileSaveError"]}: {lastErrorMessage}";
                }
            }
        }
        catch (Exception)
        {
            message = _appLocalizer["Common.ErrorOccured"];
        }

        return (result, message);
    }

    /// <summary>
    /// Also updates the TypeDescription and DeviceSerial header properties from the selected
    /// device. It builds one line for each (type, index) series from TransformLogData, and the
    /// chart's own CSV toolbox button is switched off.
    /// </summary>
    public async Task<LineChartOptions> GetLineChartOptions()
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device != null)
        {
            TypeDescription = device.Name ?? "?";
            DeviceSerial = device.Serial.ToString();
        }
        LineChartOptions result = new LineChartOptions()
        {
            LanguageData = new Dictionary<string, string>()
            {
                { "ToolAlarmZones", _appLocalizer["Chart.ToolAlarmZones"] },
                { "ToolCsvExport", _appLocalizer["Chart.ToolCsvExport"] },
            },
            ShowExportToCsvToolboxButton = false,
        };

        // With nothing to plot, the options come back with localized labels but no lines.
        if (NoDataAvailable)
        {
            return result;
        }

        var dataEntries = TransformLogData(_logData);

        foreach (var typeEntry in dataEntries)
        {
            // The "#n" suffix is added only when a type has more than one series. The two frost
            // alarm types are drawn as step lines ("end"), and the other types use the default
            // line.
            LineChartOptions.LineData lineEntry = new(){
                Name =
                    GetTypeName(
                        typeEntry.Key.type,
                        typeEntry.Key.index,
                        dataEntries.Count(k => k.Key.type == typeEntry.Key.type) > 1),
                Data = typeEntry.Value.Select(v => ToChartPoint(typeEntry.Key.type, v)).ToArray(),
                Step = typeEntry.Key.type == MeasurePointType.AlarmFrostTemperature ||
                       typeEntry.Key.type == MeasurePointType.AlarmFrostHumidity
                    ? "end"
                    : null, // alarm line
            };
            result.Lines.Add(lineEntry);
        }

        return result;
    }

    /// <summary>
    /// Builds a label from the localized "Parameter.&lt;type&gt;" text, or the enum name if the
    /// lookup yields null. For example, index 1 with addIndex gives "Name #2 [unit]".
    /// </summary>
    private string GetTypeName(MeasurePointType measurePointType, int index, bool addIndex)
    {
        string? typeName = _appLocalizer[$"Parameter.{measurePointType}"];
        string result = typeName ?? measurePointType.ToString();
        if (addIndex)
        {
            result = $"{result} #{index + 1}";
        }

        return result + " [" + _unitConverter.GetUnit(measurePointType) + "]";
    }
    
    private void ShowErrorMessage(Exception ex)
    {
        // The raw exception text is shown only while a debugger is attached. Otherwise a generic
        // localized error is shown.
        if (System.Diagnostics.Debugger.IsAttached)
        {
            ReadStatus = ex.Message;
        }
        else
        {
            ReadStatus = _appLocalizer["Common.ErrorOccured"];
        }
    }

    private void DeviceViewModelOnPropertyChanged (object? sender, PropertyChangedEventArgs e)
    {
        // Only a change of SelectedDevices clears the data. Other property changes are ignored.
        if (e?.PropertyName == nameof(DevicesViewModel.SelectedDevices))
        {
            ClearChart();
        }
    }

    private void ClearChart()
    {
        _logData = null;
        ReadStatus = string.Empty;
        // Raises the ReadStatus notification explicitly, in addition to whatever the setter
        // raises.
        OnPropertyChanged(nameof(ReadStatus));
    }

    /// <summary>
    /// Layout: a "sep=;" line, a header with a date column and one column per series, then one row
    /// per log entry. Each row has the local timestamp followed by one cell per series, and every
    /// cell ends with ';'. Cells without a value read "---".
    /// </summary>
    private string GetCsvFile()
    {
        StringBuilder result = new StringBuilder();

        if (_logData != null)
        {
            var dataEntries = TransformLogData(_logData);

            // This first line tells Excel to use ';' as the column separator.
            result.AppendLine("sep=;");

            result.Append(_appLocalizer["Logfile.Date"] + ";");
            foreach (var typeEntry in dataEntries)
            {
                result.Append(
                    GetTypeName(typeEntry.Key.type, 
                        typeEntry.Key.index, 
                        dataEntries.Count(k => k.Key.type == typeEntry.Key.type) > 1));
                result.Append(';');
            }
            result.AppendLine();

            foreach (var logDataEntry in _logData.Data)
            {
                result.Append(logDataEntry.Timestamp.ToLocalTime());
                result.Append(';');
                foreach (var typeEntry in dataEntries)
                {
                    string formattedValue = "---";
                    // Header and cells iterate over the same dictionary instance, so the columns
                    // stay aligned with the header names.
                    if (logDataEntry.MeasureValues.TryGetValue(typeEntry.Key.type, out List<float>? values))
                    {
                        // Takes the value at the series index, or NaN if the list is shorter. With
                        // values [20.1, 21.3], index 1 gives 21.3 and index 2 gives NaN, which
                        // prints as "---". Stored NaN values print as "---" too.
                        float value = values!.Skip(typeEntry.Key.index).Take(1).DefaultIfEmpty(Single.NaN).FirstOrDefault();
                        if (!Single.IsNaN(value))
                        {
                            formattedValue = _unitConverter.GetString(value, typeEntry.Key.type);
                        }
                    }
                    result.Append($"{formattedValue};");
                }

                result.AppendLine();
            }
        }

        return result.ToString();
    }
    
    /// <summary>
    /// Writes up to two sections, each with its own header: one for the older event format and one
    /// for the format that includes an event level. Enum.GetName returns null for undefined values,
    /// which appends nothing to that cell.
    /// </summary>
    private string GetAuditTrailCsvFile(wDevicePortable.Driver.Event.EventData? eventData, wDevicePortable.Driver.Event2.EventData2? eventData2)
    {
        StringBuilder result = new StringBuilder();

        result.AppendLine("sep=;");
        
        if (eventData?.Events?.Count > 0)
        {
            result.AppendLine(_appLocalizer["Logfile.Date"] + ";Type;Parameter");
            foreach (var entry in eventData.Events)
            {
                result.Append(entry.Timestamp.ToLocalTime());
                result.Append(';');
                string? name = Enum.GetName(typeof(EventDataType), entry.Type);
                result.Append(name);
                result.Append(';');
                result.Append(entry.FormatParameter);
                result.Append(';');
                result.AppendLine();
            }
        }
        
        if (eventData2?.DeviceEvents.Count > 0)
        {
            result.AppendLine(_appLocalizer["Logfile.Date"] + ";Level;Type;Parameter");
            foreach (var entry in eventData2.DeviceEvents)
            {
                result.Append(entry.Timestamp.ToLocalTime());
                result.Append(';');
                string? levelName = Enum.GetName(typeof(EventLevel), entry.Level);
                result.Append(levelName);
                result.Append(';');
                string? name = Enum.GetName(typeof(EventType), entry.Type);
                result.Append(name);
                result.Append(';');
                result.Append(entry.Parameter);
                result.Append(';');
                result.AppendLine();
            }
        }
            
        return result.ToString();
    }

    /// <summary>
    /// Turns the per-entry dictionaries into series keyed by (type, position in that type's value
    /// list), with each series kept in log order. For example, an entry with temperature [20, 22]
    /// adds a point to both (temperature, 0) and (temperature, 1). NoType keys are not filtered out
    /// here.
    /// </summary>
    private static Dictionary<(MeasurePointType type, int index), List<(DateTime time, float value)>> TransformLogData(wDevicePortable.Driver.Log.LogData logData)
    {
        var dataEntries = new Dictionary<(MeasurePointType type, int index), List<(DateTime time, float value)>>();

        foreach (var entry in logData.Data)
        {
            foreach (var mv in entry.MeasureValues)
            {
                for (int i=0; i < mv.Value.Count; i++)
                {
                    var key = (mv.Key, i);

                    if (!dataEntries.TryGetValue(key, out List<(DateTime time, float value)>? list))
                    {
                        dataEntries[key] = list = new List<(DateTime time, float value)>();
                    }

                    list!.Add((entry.Timestamp, mv.Value[i]));
                }
            }
        }
        
        return dataEntries;
    }

    /// <summary>
    /// Returns [milliseconds since the Unix epoch, value], so 1,700,000,000 seconds becomes 1.7e12.
    /// The value is converted to the display unit, rounded, and passed through NullIfInvalid, so a
    /// point's value can be null.
    /// </summary>
    private double?[] ToChartPoint(MeasurePointType type, (DateTime time, float value) entry)
    {
        double unixTime = entry.time.ToUnixSeconds() * 1000;
        float convertedValue = _unitConverter.Convert(entry.value, type);
        double? roundedValue = _unitConverter.Round(convertedValue, type).NullIfInvalid();

        return new double?[]{unixTime, roundedValue};
    }
}
