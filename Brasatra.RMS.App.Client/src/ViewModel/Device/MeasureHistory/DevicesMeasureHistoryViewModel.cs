/*
 * Keeps an in-memory, time-bounded history of measurement values for each device, keyed by serial
 * number, and hands out unit-converted copies for display and trend calculation. AddMeasureData
 * and AddNaN write into the shared dictionary, while GetHistory, GetParameters and CalcTrend read
 * from it. Every public method except CalcTrend holds the one-permit semaphore for its whole body,
 * and CalcTrend reads only through GetHistory, so reads and writes never interleave. Each device
 * holds one series per measurement point position, and NaN entries mark gaps in that series. After
 * each write, HistoryUpdated is raised with the device serial while the semaphore is still held.
 */
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using wDevicePortable;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;

namespace Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;

public class DevicesMeasureHistoryViewModel
{
  private readonly SettingsData _settings;
  private readonly UnitConverter _unitConverter;
  /// <summary>
  /// One-permit semaphore used as an async lock around every access to _devicesHistory.
  /// </summary>
  private readonly SemaphoreSlim _barrier = new(1, 1);
  /// <summary>
  /// Values are stored unconverted; unit conversion happens only on read, in GetHistory.
  /// </summary>
  private readonly Dictionary<int, DeviceHistory> _devicesHistory = new();

  public DevicesMeasureHistoryViewModel(SettingsData settings, UnitConverter unitConverter)
  {
    _settings = settings;
    _unitConverter = unitConverter;
  }

  public record HistoryEntry
  {
    public DateTime TimeStampUtc { get; set; }
    public float Value { get; set; }
  }
  public record ValueHistory
  {
    public IList<HistoryEntry> Data { get; set; } = new List<HistoryEntry>();
    public MeasurePointType Type { get; set; }
  }

  public record DeviceHistory
  {
    public IList<ValueHistory> Values { get; set; } = new List<ValueHistory>();
    public DateTime LastUpdate { get; set; } = DateTime.UtcNow;
  }

  public event EventHandler<int> HistoryUpdated;

  public async Task AddMeasureData(DeviceViewModel device, MeasurementData measurementData, bool ignoreDeviceMeasureTime)
  {
    await _barrier.WaitAsync();
    try
    {
      if (!_devicesHistory.TryGetValue(device.Serial, out DeviceHistory deviceHistory))
      {
        deviceHistory = _devicesHistory[device.Serial] = new DeviceHistory();
      }

      DateTime timeStamp = DateTime.UtcNow;
      if (!ignoreDeviceMeasureTime)
      {
        // The device's own timestamp is used only if it is later than one day before now;
        // otherwise the local receive time is kept.
        if (measurementData is IMeasurementData_MeasureTime withMeasureTime && withMeasureTime.MeasureTime > timeStamp.AddDays(-1))
        {
          timeStamp = withMeasureTime.MeasureTime;
        }
      }

      // If more than 10 seconds have passed since the last update, a NaN is appended to every
      // series first, so the pause is stored as a gap.
      if (deviceHistory.LastUpdate < DateTime.UtcNow.AddSeconds(-10))
      {
        foreach (ValueHistory valueHistory in deviceHistory.Values)
        {
          AppendValueAndTruncateHistory(valueHistory, float.NaN, timeStamp, _settings.GetKeepHistoryDurationTimeSpan());
        }
      }

      HashSet<MeasurePointType> newValueTypes = measurementData.Values.Select(v => v.ValueType).ToHashSet();
      HashSet<MeasurePointType> oldValueTypes = deviceHistory.Values.Select(v => v.Type).ToHashSet();
      // If the set of point types changes, all series are discarded. A device with no series yet
      // never counts as changed, and set equality ignores the order of the points.
      if (oldValueTypes.Count > 0 && !newValueTypes.SetEquals(oldValueTypes))
      {
        deviceHistory.Values.Clear();
      }

      for (var pointIndex = 0; pointIndex < measurementData.Values.Length; pointIndex++)
      {
        MeasurementValue measurementValue = measurementData.Values[pointIndex];
        // Series are matched to points by position, and any missing slots are created with the
        // incoming type.
        while (deviceHistory.Values.Count <= pointIndex)
        {
          deviceHistory.Values.Add(new ValueHistory
          {
            Type = measurementValue.ValueType
          });
        }

        ValueHistory valueHistory = deviceHistory.Values[pointIndex];
        // A type change at one position, such as a reordering that passed the set check above,
        // restarts that series.
        if (measurementValue.ValueType != valueHistory.Type)
        {
          valueHistory.Type = measurementValue.ValueType;
          valueHistory.Data.Clear();
        }
        // Out-of-range and warm-up readings are stored as NaN gaps.
        if (measurementValue.ValueFlags.HasFlag(MeasurePointFlags.OutOfRange) || measurementValue.ValueFlags.HasFlag(MeasurePointFlags.Warmup))
        {
          measurementValue.Value = float.NaN;
        }
        AppendValueAndTruncateHistory(valueHistory, measurementValue.Value, timeStamp, _settings.GetKeepHistoryDurationTimeSpan());
      }

      deviceHistory.LastUpdate = DateTime.UtcNow;
      HistoryUpdated?.Invoke(this, device.Serial);
    }
    finally
    {
      _barrier.Release();
    }
  }

  /// <summary>
  /// Unknown devices are ignored and raise no event. LastUpdate is not changed here.
  /// </summary>
  public async Task AddNaN(DeviceViewModel device)
  {
    await _barrier.WaitAsync();
    try
    {
      if (!_devicesHistory.TryGetValue(device.Serial, out DeviceHistory deviceHistory))
      {
        return;
      }

      DateTime timeStamp = DateTime.UtcNow;
      foreach (ValueHistory valueHistory in deviceHistory.Values)
      {
        AppendValueAndTruncateHistory(valueHistory, float.NaN, timeStamp, _settings.GetKeepHistoryDurationTimeSpan());
      }
      HistoryUpdated?.Invoke(this, device.Serial);
    }
    finally
    {
      _barrier.Release();
    }
  }

  public async Task<DeviceHistory?> GetHistory(int deviceSerial)
  {
    await _barrier.WaitAsync();
    try
    {
      if (!_devicesHistory.TryGetValue(deviceSerial, out DeviceHistory deviceHistory))
      {
        return null;
      }
      // Builds a new copy with converted values, so callers can read it after the lock is
      // released.
      var convertedCopy = new DeviceHistory
      {
        Values =
          deviceHistory.Values.Select(v => new ValueHistory
          {
            Type = v.Type,
            Data = new List<HistoryEntry>(
              v.Data.Select(d => new HistoryEntry
              {
                TimeStampUtc = d.TimeStampUtc,
                Value = _unitConverter.Convert(d.Value, v.Type)
              }))
          }).ToList()
      };
      return convertedCopy;
    }
    finally
    {
      _barrier.Release();
    }
  }

  public async Task<List<MeasurePointType>?> GetParameters(int deviceSerial)
  {
    await _barrier.WaitAsync();
    try
    {
      // Unknown devices yield an empty list rather than null.
      return _devicesHistory.TryGetValue(deviceSerial, out DeviceHistory deviceHistory) ? deviceHistory.Values.Select(v => v.Type).ToList() : new List<MeasurePointType>();
    }
    finally
    {
      _barrier.Release();
    }
  }

  public async Task<float> CalcTrend(int serial, MeasurePointType measureType, int index, TimeSpan duration)
  {
    DeviceHistory? deviceHistory = await GetHistory(serial);
    if (deviceHistory != null)
    {
      // The index counts only the series of the requested type, in their stored order, and must be
      // below that count.
      return CalcTrend(deviceHistory.Values.Where(x => x.Type == measureType).ToList()[index].Data, (int)duration.TotalSeconds);
    }
    return float.NaN;
  }

  /// <summary>
  /// Computes the least-squares slope of non-NaN points younger than the given seconds, with times
  /// measured from the first kept point, and scales it to units per minute. Example: with points (0
  /// s, 10) and (60 s, 12), the denominator is 2·3600−60² = 3600 and the slope is
  /// (2·720−60·22)/3600 ≈ 0.0333 per second, which returns 2.
  /// </summary>
  private static float CalcTrend(IEnumerable<HistoryEntry> history, int seconds)
  {
    double sumSquaredTimeDiff = 0, sumTimeDiffMulValues = 0, sumTimeDiff = 0, sumValues = 0;
    try
    {
      double timeOfMeasurePoint;
      List<HistoryEntry> valuePoints = history.Where(pt => !float.IsNaN(pt.Value) && (DateTime.UtcNow - pt.TimeStampUtc).TotalSeconds < seconds).ToList();

      var n = valuePoints.Count;
      // With fewer than two points the result is NaN.
      if (n >= 2)
      {
        for (var index = 0; index <= n - 1; index++)
        {
          timeOfMeasurePoint = (valuePoints[index].TimeStampUtc - valuePoints[0].TimeStampUtc).TotalSeconds;
          sumTimeDiffMulValues += timeOfMeasurePoint * valuePoints[index].Value;
          sumSquaredTimeDiff += timeOfMeasurePoint * timeOfMeasurePoint;
          sumTimeDiff += timeOfMeasurePoint;
          sumValues += valuePoints[index].Value;
        }
        var denominator = n * sumSquaredTimeDiff - sumTimeDiff * sumTimeDiff;
        var slope = (n * sumTimeDiffMulValues - sumTimeDiff * sumValues) / denominator;
        return (float)(slope * 60f);
      }
      return float.NaN;
    }
    catch (Exception)
    {
      return float.NaN;
    }
  }

  private static void AppendValueAndTruncateHistory(ValueHistory valueHistory, float value, DateTime timeStamp, TimeSpan keepDuration)
  {
    // A NaN that follows a real value is placed one second after that value rather than at the
    // current time.
    if (float.IsNaN(value) && valueHistory.Data.Count > 0 && !float.IsNaN(valueHistory.Data[^1].Value))
    {
      timeStamp = valueHistory.Data[^1].TimeStampUtc.AddSeconds(1);
    }
    // A real value that arrives at or before the time of a trailing NaN replaces that NaN.
    if (!float.IsNaN(value) && valueHistory.Data.Count > 0 && float.IsNaN(valueHistory.Data[^1].Value) && timeStamp <= valueHistory.Data[^1].TimeStampUtc)
    {
      valueHistory.Data.RemoveAt(valueHistory.Data.Count - 1);
    }
    // An entry with the same timestamp as the last one is dropped, so the earlier write wins.
    if(valueHistory.Data.Count > 0 && valueHistory.Data[^1].TimeStampUtc == timeStamp)
    { 
      return;
    }
    valueHistory.Data.Add(new HistoryEntry
    {
      TimeStampUtc = timeStamp,
      Value = value,
    });
    // Oldest entries are removed until the span from first to last fits in keepDuration, and at
    // least one entry remains. Example: with a 60 s keep duration and entries at 0, 30 and 70 s,
    // only the 0 s entry is removed.
    while (valueHistory.Data.Count > 1 && valueHistory.Data[^1].TimeStampUtc - valueHistory.Data[0].TimeStampUtc > keepDuration)
    {
      valueHistory.Data.RemoveAt(0);
    }
  }
}
