namespace Brasatra.RMS.Utilities.Wifi;

public static class WifiFrequencies
{
    /// <summary>
    /// True for a channel frequency (in Hz) of the 2.4 GHz band (2400 to 2500 MHz).
    /// </summary>
    public static bool Is2G4Frequency(long frequencyHz) => frequencyHz is >= 2_400_000_000L and <= 2_500_000_000L;
}
