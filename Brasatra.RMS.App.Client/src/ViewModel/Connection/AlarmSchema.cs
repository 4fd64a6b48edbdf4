/*
 * Plain data holder pairing a numeric id with a name.
 */
namespace Brasatra.RMS.App.Client.ViewModel.Connection;

public class AlarmSchema
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
