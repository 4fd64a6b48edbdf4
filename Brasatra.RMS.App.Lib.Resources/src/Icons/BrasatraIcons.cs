/*
 * Holds inline SVG markup for device icons as static strings, and a helper that recolors such
 * markup by rewriting its hex color codes. Each icon's styles live in an embedded style block
 * whose class names carry their own prefix, from cls-a to cls-d.
 */
using System.Text.RegularExpressions;

namespace Brasatra.RMS.App.Lib.Resources.Icons;

public static partial class BrasatraIcons
{
    /// <summary>
    /// Built once from the generated pattern and reused by every ColorReplaceRgb call.
    /// </summary>
    private static readonly Regex _colorRegex = ColorRegex();

    /// <summary>
    /// Body is filled white and outlined in #687ba5. Style rules in inline SVG apply to the whole
    /// page, so the separate cls-a prefix keeps one icon's fills from overriding another's on the
    /// same page.
    /// </summary>
    public static string Device { get; } = @"<svg id=""Ebene_1"" data-name=""Ebene 1"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 14.12 18.15""><defs><style>.cls-a-1{fill:#fff;}.cls-a-2{fill:#687ba5;}.cls-a-3{fill:none;stroke:#687ba5;stroke-linecap:round;stroke-miterlimit:10;}</style></defs><rect class=""cls-a-1"" x=""0.5"" y=""3.35"" width=""13.12"" height=""14.29"" rx=""0.5""/><path class=""cls-a-2"" d=""M18.21,6.69V20H6.09V6.69H18.21m0-1H6.09a1,1,0,0,0-1,1V20a1,1,0,0,0,1,1H18.21a1,1,0,0,0,1-1V6.69a1,1,0,0,0-1-1Z"" transform=""translate(-5.09 -2.83)""/><rect class=""cls-a-1"" x=""4.03"" y=""6.88"" width=""6.06"" height=""3.71""/><path class=""cls-a-2"" d=""M14.68,10.22v2.7H9.62v-2.7h5.06m1-1H8.62v4.7h7.06V9.22Z"" transform=""translate(-5.09 -2.83)""/><circle class=""cls-a-2"" cx=""7.06"" cy=""13.44"" r=""1.18""/><line class=""cls-a-3"" x1=""4.12"" y1=""2.79"" x2=""4.12"" y2=""0.5""/></svg>";

    /// <summary>
    /// Same geometry as Device, with #e2001a in place of #687ba5 and the class prefix cls-b.
    /// </summary>
    public static string DeviceRed { get; } = @"<svg id=""Ebene_1"" data-name=""Ebene 1"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 14.12 18.15""><defs><style>.cls-b-1{fill:#fff;}.cls-b-2{fill:#e2001a;}.cls-b-3{fill:none;stroke:#e2001a;stroke-linecap:round;stroke-miterlimit:10;}</style></defs><rect class=""cls-b-1"" x=""0.5"" y=""3.35"" width=""13.12"" height=""14.29"" rx=""0.5""/><path class=""cls-b-2"" d=""M18.21,6.69V20H6.09V6.69H18.21m0-1H6.09a1,1,0,0,0-1,1V20a1,1,0,0,0,1,1H18.21a1,1,0,0,0,1-1V6.69a1,1,0,0,0-1-1Z"" transform=""translate(-5.09 -2.83)""/><rect class=""cls-b-1"" x=""4.03"" y=""6.88"" width=""6.06"" height=""3.71""/><path class=""cls-b-2"" d=""M14.68,10.22v2.7H9.62v-2.7h5.06m1-1H8.62v4.7h7.06V9.22Z"" transform=""translate(-5.09 -2.83)""/><circle class=""cls-b-2"" cx=""7.06"" cy=""13.44"" r=""1.18""/><line class=""cls-b-3"" x1=""4.12"" y1=""2.79"" x2=""4.12"" y2=""0.5""/></svg>";

    /// <summary>
    /// Replaces every match, white included: ColorReplaceRgb(Device, "#00ff00") turns #fff and both
    /// #687ba5 rules into #00ff00, so the body loses its white fill. Class names stay unchanged.
    /// </summary>
    public static string ColorReplaceRgb(string input, string newColor) =>
        _colorRegex.Replace(input, newColor);

    /// <summary>
    /// Matches # followed by three or six hex digits, with the group repeating greedily, so #687ba5
    /// is taken whole. For #11223344, only the first seven characters are replaced, leaving 44
    /// after the new color.
    /// </summary>
    [GeneratedRegex("#(?:[0-9a-fA-F]{3}){1,2}", RegexOptions.Compiled)]
    private static partial Regex ColorRegex();

    /// <summary>
    /// Outline in #4a4a49 whose body path stops short at the bottom edge, leaving a gap for the
    /// arrow in group Ebene_2. Both arrowhead lines start at y 20.25, so the arrow points down.
    /// </summary>
    public static string DeviceRead { get; } = @"<svg xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 14.62 20.75""><defs><style>.cls-c-1{fill:#4a4a49;}.cls-c-2,.cls-c-3{fill:none;stroke:#4a4a49;stroke-miterlimit:10;}.cls-c-2{stroke-linecap:round;}</style></defs><g id=""Ebene_1"" data-name=""Ebene 1""><path class=""cls-c-1"" d=""M14.56,8.67v2.54H9.75V8.67h4.81m1-1H8.75v4.54h6.81V7.67Z"" transform=""translate(-4.77 -1.75)""/><line class=""cls-c-2"" x1=""4.55"" y1=""3"" x2=""4.55"" y2=""0.5""/><path class=""cls-c-3"" d=""M7.72,19H6.27a1,1,0,0,1-1-1V6a1,1,0,0,1,1-1H17.88a1,1,0,0,1,1,1V18a1,1,0,0,1-1,1H16.75"" transform=""translate(-4.77 -1.75)""/><path class=""cls-c-3"" d=""M7.5,18.5"" transform=""translate(-4.77 -1.75)""/></g><g id=""Ebene_2"" data-name=""Ebene 2""><line class=""cls-c-2"" x1=""7.36"" y1=""20.25"" x2=""7.36"" y2=""12.25""/><line class=""cls-c-2"" x1=""7.26"" y1=""20.25"" x2=""4.37"" y2=""16.11""/><line class=""cls-c-2"" x1=""7.4"" y1=""20.25"" x2=""10.3"" y2=""16.11""/></g></svg>";

    /// <summary>
    /// Identical to DeviceRead except the arrow and the cls-d prefix. Its head lines start at y
    /// 12.25, so the arrow points up.
    /// </summary>
    public static string DeviceWrite { get; } = @"<svg xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 14.62 20.75""><defs><style>.cls-d-1{fill:#4a4a49;}.cls-d-2,.cls-d-3{fill:none;stroke:#4a4a49;stroke-miterlimit:10;}.cls-d-2{stroke-linecap:round;}</style></defs><g id=""Ebene_1"" data-name=""Ebene 1""><path class=""cls-d-1"" d=""M14.56,8.67v2.54H9.75V8.67h4.81m1-1H8.75v4.54h6.81V7.67Z"" transform=""translate(-4.77 -1.75)""/><line class=""cls-d-2"" x1=""4.55"" y1=""3"" x2=""4.55"" y2=""0.5""/><path class=""cls-d-3"" d=""M7.72,19H6.27a1,1,0,0,1-1-1V6a1,1,0,0,1,1-1H17.88a1,1,0,0,1,1,1V18a1,1,0,0,1-1,1H16.75"" transform=""translate(-4.77 -1.75)""/><path class=""cls-d-3"" d=""M7.5,18.5"" transform=""translate(-4.77 -1.75)""/></g><g id=""Ebene_2"" data-name=""Ebene 2""><line class=""cls-d-2"" x1=""7.3"" y1=""12.25"" x2=""7.3"" y2=""20.25""/><line class=""cls-d-2"" x1=""7.4"" y1=""12.25"" x2=""10.3"" y2=""16.39""/><line class=""cls-d-2"" x1=""7.26"" y1=""12.25"" x2=""4.37"" y2=""16.39""/></g></svg>";
}
