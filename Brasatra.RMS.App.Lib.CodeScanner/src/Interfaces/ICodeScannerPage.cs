/*
 * Events a scanner page raises so that Scan knows when to close the page and what result to
 * return.
 */
namespace Brasatra.RMS.App.Lib.CodeScanner.Interfaces;

internal interface ICodeScannerPage
{
    event EventHandler OnCloseButtonClick;
    event EventHandler<ICollection<string>> OnBarcodesDetect;
}
