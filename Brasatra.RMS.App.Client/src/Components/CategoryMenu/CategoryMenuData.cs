/*
 * Holds the data for one category menu: whether a back button is shown, its entries, and an extras
 * section.
 */
namespace Brasatra.RMS.App.Client.Components.CategoryMenu
{
	public class CategoryMenuData
	{
		public required bool ShowBackButton { get; set; }
		public required List<CategoryMenuEntry> Entries { get; set; }
		public required CategoryMenuExtraData ExtraData { get; set; }
	}
}
