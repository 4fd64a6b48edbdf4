/*
 * Builds the standard extras section of a category menu and turns a chosen extra into navigation.
 * CreateDefault returns six fixed entries keyed by DefaultExtraCategory, followed by any entries
 * the caller adds. When one of those keys is picked, HandleDefault maps it to a relative route.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Brasatra.RMS.App.Client.Components.CategoryMenu
{
	internal static class DefaultCategoryMenuExtra
	{
		public enum DefaultExtraCategory
		{
			Settings,
			RmsSetup,
			WifiSetup,
			Support,
			Help,
			About
		}

		/// <summary>
		/// The six defaults always come first in the list, and additionalEntries follow in the
		/// order given. An empty params array adds nothing. Passing null explicitly makes AddRange
		/// throw ArgumentNullException.
		/// </summary>
		public static CategoryMenuExtraData CreateDefault(IStringLocalizer<Lib.Resources.App> localizer, params CategoryMenuExtraEntry[] additionalEntries)
		{
			CategoryMenuExtraData result = new()
			{
				TextKey = "Common.Extras",
				Entries = new()
				{
					new() { Key = DefaultExtraCategory.Settings, TextKey = "Common.Settings" },
					new() { Key = DefaultExtraCategory.RmsSetup, TextKey = "Common.RmsSetup" },
					new() { Key = DefaultExtraCategory.WifiSetup, TextKey = "WifiSetup.Title" },
					new() { Key = DefaultExtraCategory.Support, TextKey = "Common.RequestSupport" },
					new() { Key = DefaultExtraCategory.Help, TextKey = "Common.Help" },
					new() { Key = DefaultExtraCategory.About, TextKey = "Common.About" },
				}
			};
			result.Entries.AddRange(additionalEntries);
			return result;
		}

		/// <summary>
		/// Navigates and returns true for each of the six named categories. Any other value, such
		/// as an int cast to the enum, navigates nowhere and returns false, so the caller can
		/// handle it. replace is passed through to NavigateTo so the current history entry can be
		/// replaced instead of pushed.
		/// </summary>
		public static bool HandleDefault(DefaultExtraCategory category, NavigationManager navigationManager, bool replace = false)
		{
			switch (category)
			{
				case DefaultExtraCategory.Settings:
					navigationManager.NavigateTo("settings", replace: replace);
					return true;
				case DefaultExtraCategory.RmsSetup:
					navigationManager.NavigateTo("rmssetup", replace: replace);
					return true;
				case DefaultExtraCategory.WifiSetup:
					navigationManager.NavigateTo("wifisetup", replace: replace);
					return true;
				case DefaultExtraCategory.Support:
					navigationManager.NavigateTo("support", replace: replace);
					return true;
				case DefaultExtraCategory.Help:
					navigationManager.NavigateTo("help", replace: replace);
					return true;
				case DefaultExtraCategory.About:
					navigationManager.NavigateTo("about", replace: replace);
					return true;
				default:
					return false;
			}
		}
	}
}
