/*
 * Sets up the app's MudBlazor theme. The light palette is built from fixed RGBA colours. The dark
 * palette changes only the primary colour. Typography sets a font fallback list and keeps button
 * text as written. The shared Instance is built once through the constructor.
 */
using MudBlazor;
using MudBlazor.Utilities;

namespace Brasatra.RMS.App.Client.Theme;

internal class ZallelorTheme : MudTheme
{
    public static readonly ZallelorTheme Instance = new();

    public ZallelorTheme()
    {
        PaletteLight = new PaletteLight()
        {
            Primary = ZallelorDarkBlue,
            PrimaryLighten = ZallelorDarkBlueLighten.ToString(),
            PrimaryDarken = ZallelorDarkBlueDarken.ToString(),
            Tertiary = Colors.Shades.White,
            TertiaryContrastText = Colors.Shades.Black,
            Background = ZallelorLightBlueBackground,
            Error = ZallelorBrasatraRed,
        };

        // Only Primary is set here; every other dark-palette colour keeps the PaletteDark default.
        PaletteDark = new PaletteDark()
        {
            Primary = MudBlazor.Colors.Blue.Lighten1,
        };

        Typography = new Typography()
        {
            Default = new DefaultTypography()
            {
                FontFamily = new[] { "Lato", "Helvetica", "Arial", "sans-serif" }
            },
            Button = new ButtonTypography() { TextTransform = "none" },
        };
    }

    /// <summary>
    /// Each colour property builds a new, fully opaque MudColor (alpha 255) on every read.
    /// </summary>
    public static MudColor ZallelorDarkBlue => new MudColor(0, 52, 102, 255); // #003466	rgb(0, 52, 102)	hsla(210, 100%, 20%, 1)
    public static MudColor ZallelorDarkBlueLighten => new MudColor(142, 154, 189, 255); // #8E9ABD rgb(142, 154, 189)	hsla(227, 29%, 68%, 1)
    public static MudColor ZallelorDarkBlueDarken => new MudColor(1, 41, 82, 255); // #012952 	rgb(1, 41, 82)	hsla(211, 98%, 16%, 1)

    public static MudColor ZallelorLightBlueBackground => new MudColor(245, 248, 255, 255); // 	#F5F8FF	rgb(245, 248, 255)	hsla(221, 100%, 98%, 1)

    public static MudColor ZallelorBrasatraRed => new MudColor(226, 0, 26, 255); // 	#E2001A	rgb(226, 0, 26)
}
