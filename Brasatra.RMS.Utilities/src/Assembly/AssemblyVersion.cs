namespace Brasatra.RMS.Utilities.Assembly;

public static class AssemblyVersion
{
    /// <summary>
    /// The version of the program's entry assembly, e.g. "1.2.0.0".
    /// </summary>
    public static string GetAssemblyVersionString() =>
        (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(AssemblyVersion).Assembly).GetName().Version?.ToString() ?? string.Empty;
}
