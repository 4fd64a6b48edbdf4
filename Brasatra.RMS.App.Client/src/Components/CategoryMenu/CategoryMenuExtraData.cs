/*
 * The extras section of a category menu: a heading text key and its entries.
 */
namespace Brasatra.RMS.App.Client.Components.CategoryMenu
{
	public class CategoryMenuExtraData
	{
		public required string TextKey { get; set; }
		public required List<CategoryMenuExtraEntry> Entries { get; set; }
	}
}
