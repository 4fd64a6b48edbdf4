/*
 * Describes one entry of a category menu: a key of any type, a navigation string, a text key and
 * icons.
 */
namespace Brasatra.RMS.App.Client.Components.CategoryMenu
{
	public class CategoryMenuEntry
	{
		public required object Key { get; set; }
		public required string KeyNavigation { get; set; }
		public required string TextKey { get; set; }

		public required string Icon { get; set; }
		/// <summary>
		/// When left null, the selected and unselected icons are simply unset; only Icon is
		/// required.
		/// </summary>
		public string? IconSelected { get; set; } = null;
		public string? IconUnselected { get; set; } = null;
	}
}
