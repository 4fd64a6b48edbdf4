/*
 * One entry of the extras section, with a key of any type and a text key.
 */
namespace Brasatra.RMS.App.Client.Components.CategoryMenu
{
	public class CategoryMenuExtraEntry
	{
		public required object Key { get; set; }
		public required string TextKey { get; set; }
	}
}
