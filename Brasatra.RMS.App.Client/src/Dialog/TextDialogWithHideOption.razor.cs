/*
 * Renders a MudBlazor message dialog with text, an optional image and up to three buttons. It can
 * also show a checkbox that lets the user ask not to see the message again. The parent passes a
 * TextDialogWithHideOptions through Options and gets a TextDialogWithHideResult back when the
 * dialog closes. The checkbox state is kept in _doNotDisplayAnymore until a button is pressed.
 * Each button handler then builds a result that marks which button was clicked and closes the
 * cascaded dialog instance with it. Yes is always shown, while No and Cancel appear only when
 * their labels are not blank.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Dialog;

public class TextDialogWithHideOption : ComponentBase
{
    /// <summary>
    /// Written as raw markup next to the dialog, so the CSS rule for the blur-background-dialog
    /// class exists while this component is rendered.
    /// </summary>
    private const string BlurBackgroundStyle = "<style>\r\n    .blur-background-dialog {\r\n        backdrop-filter: blur(2.5px);\r\n    }\r\n</style>";

    /// <summary>
    /// Cascaded by the MudBlazor dialog that hosts this component; CloseWithResult needs it to
    /// close the dialog and hand back the result.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

    [Parameter, EditorRequired] public required TextDialogWithHideOptions Options { get; set; }

    [Inject] IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = default!;

    [Inject] private IImageUrlLoader ImageUrlLoader { get; set; } = default!;

    /// <summary>
    /// Mirrors the checkbox. It starts false for each new dialog instance and is copied into
    /// whichever result closes the dialog.
    /// </summary>
    private bool _doNotDisplayAnymore;

    /// <summary>
    /// Content and actions are passed as RenderFragment delegates, so MudDialog calls them during
    /// its own render. Sequence numbers are fixed per position so that Blazor's diff can match
    /// frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "ActionsClass", "gap-4");
        builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildDialogContent);
        builder.AddAttribute(3, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
        builder.AddMarkupContent(4, BlurBackgroundStyle);
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(2, "Spacing", 1);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(0);
            // pre-wrap keeps the line breaks and runs of spaces in Options.Text instead of
            // collapsing them into single spaces.
            content.AddComponentParameter(1, "Style", "white-space: pre-wrap;");
            content.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, Options.Text)));
            content.CloseComponent();

            // A null or empty ImageSrc skips the image entirely. Any other value goes through
            // IImageUrlLoader before it is used as the src.
            if (!string.IsNullOrEmpty(Options.ImageSrc))
            {
                content.OpenComponent<MudImage>(3);
                content.AddComponentParameter(4, "Src", ImageUrlLoader.GetImageUrl(Options.ImageSrc));
                content.AddComponentParameter(5, "ObjectPosition", ObjectPosition.Center);
                content.AddComponentParameter(6, "Class", "align-self-center");
                content.AddComponentParameter(7, "Style", "max-height: 300px; max-width: 300px;");
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudFocusTrap>(0);
        builder.AddComponentParameter(1, "DefaultFocus", DefaultFocus.Element);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            // Sequence numbers in this fragment stay the same even when optional parts are
            // skipped. For example, hiding the checkbox leaves the buttons at 5, 10 and 14, so the
            // diff still lines them up.
            if (Options.ShowDoNotDisplayAnymore)
            {
                content.OpenComponent<MudCheckBox<bool>>(0);
                content.AddComponentParameter(1, "Label", Localize["Common.DoNotDisplayAnymore"].Value);
                content.AddComponentParameter(2, "Value", _doNotDisplayAnymore);
                // This binds the checkbox by hand: the callback stores the new value. Because the
                // callback is created with this as its receiver, the component re-renders and the
                // checkbox shows the stored value.
                content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _doNotDisplayAnymore = value));
                content.CloseComponent();
            }

            content.OpenComponent<MudSpacer>(4);
            content.CloseComponent();

            content.OpenComponent<MudButton>(5);
            content.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonYes));
            content.AddComponentParameter(7, "Variant", Variant.Filled);
            content.AddComponentParameter(8, "Color", MudBlazor.Color.Primary);
            content.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(0, Options.ButtonYesText)));
            content.CloseComponent();

            // Whitespace-only labels count as absent, so a label of "  " hides the No button just
            // as null does.
            if (!string.IsNullOrWhiteSpace(Options.ButtonNoText))
            {
                content.OpenComponent<MudButton>(10);
                content.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonNo));
                content.AddComponentParameter(12, "Variant", Variant.Filled);
                content.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(0, Options.ButtonNoText)));
                content.CloseComponent();
            }

            if (!string.IsNullOrWhiteSpace(Options.ButtonCancelText))
            {
                content.OpenComponent<MudButton>(14);
                content.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonCancel));
                content.AddComponentParameter(16, "Variant", Variant.Filled);
                content.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(0, Options.ButtonCancelText)));
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private void OnButtonYes()
    {
        CloseWithResult(new TextDialogWithHideResult()
        {
            ButtonYesClicked = true,
            DoNotDisplayAnymoreChecked = _doNotDisplayAnymore,
        });
    }

    private void OnButtonNo()
    {
        CloseWithResult(new TextDialogWithHideResult()
        {
            ButtonNoClicked = true,
            DoNotDisplayAnymoreChecked = _doNotDisplayAnymore,
        });
    }

    private void OnButtonCancel()
    {
        CloseWithResult(new TextDialogWithHideResult()
        {
            ButtonCancelClicked = true,
            DoNotDisplayAnymoreChecked = _doNotDisplayAnymore,
        });
    }

    /// <summary>
    /// Every button path ends here, and DoNotDisplayAnymoreChecked is read from the field once
    /// more. DialogResult.Ok is used for No and Cancel as well, so callers tell the choice apart by
    /// the result's flags rather than by the dialog result's cancel state.
    /// </summary>
    private void CloseWithResult(TextDialogWithHideResult result)
    {
        result.DoNotDisplayAnymoreChecked = _doNotDisplayAnymore;

        MudDialog.Close(DialogResult.Ok(result));
    }

    /// <summary>
    /// Input for one dialog. Required members must be set when it is created, and init-only members
    /// cannot change afterwards.
    /// </summary>
    public class TextDialogWithHideOptions
    {
        public required string Title { get; init; }
        public required string Text { get; init; }
        public string? ImageSrc { get; init; }
        public required string ButtonYesText { get; init; }
        public string? ButtonNoText { get; init; }
        public string? ButtonCancelText { get; init; }
        public CancellationToken? CloseDialogRequest { get; init; }

        public required bool ShowDoNotDisplayAnymore { get; init; }

        public Func<Model.SettingsData, bool>? DoNotDisplayAnymoreGet { get; init; }

        public Action<Model.SettingsData>? DoNotDisplayAnymoreSet { get; init; }
    }

    /// <summary>
    /// Passed back as DialogResult data. On each button path here, exactly one of the
    /// Button...Clicked flags is set to true.
    /// </summary>
    public class TextDialogWithHideResult
    {
        public bool AutoConfirmed { get; set; }
        public bool DoNotDisplayAnymoreChecked { get; set; }

        public bool Canceled { get; set;}
        public bool ButtonYesClicked { get; set;}
        public bool ButtonNoClicked { get; set;}
        public bool ButtonCancelClicked { get; set;}
    }
}
