/*
 * Declares an asynchronous helper that shows a text dialog with a hide option and returns the
 * dialog's result.
 */
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;
using System.Threading.Tasks;

namespace Brasatra.RMS.App.Client.Interfaces.Tools.Dialog
{
    public interface IDialogHelper
    {
        Task<TextDialogWithHideResult> ShowTextDialogWithHideOption(TextDialogWithHideOptions options);
    }
}
