/*
 * Shows a full-screen error card for the exception passed in as a parameter, building the markup
 * by hand with RenderTreeBuilder instead of Razor markup. The card has a robot image, a localized
 * apology, a feedback checkbox and a reload button. The checkbox writes _sendSupport, and
 * OnBeforeInternalNavigation reads it: while it is ticked, an email report is sent when navigation
 * is about to happen. Separately, five quick clicks on the robot open the exception text in a
 * dialog.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.Tools.Support;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces;

namespace Brasatra.RMS.App.Client.Components.Main;

public class ErrorContentView : ComponentBase
{
    /// <summary>
    /// Starts as true because IsDebug is false, so the feedback checkbox is ticked by default.
    /// </summary>
    private bool _sendSupport = !IsDebug;
    /// <summary>
    /// This is fixed at false, so the red exception panel in BuildRenderTree is not rendered.
    /// </summary>
    private static bool IsDebug => false;

    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private INotificationCenterClientFactory NotificationCenterClientFactory { get; set; } = null!;
    [Inject] private IDevicePlatformService DevicePlatformService { get; set; } = null!;
    [Inject] private SupportSettings SupportSettings { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private IImageUrlLoader ImageUrlLoader { get; set; } = null!;
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;
    
    [Parameter] public required Exception Exception { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Renders no markup of its own. It only hooks OnBeforeInternalNavigation into the
        // navigation pipeline while this view is shown.
        builder.OpenComponent<NavigationLock>(0);
        builder.AddComponentParameter(1, "OnBeforeInternalNavigation",
            EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        // The 100vh height centres the card on the screen, and the z-index keeps it above the
        // surrounding layout.
        builder.AddAttribute(3, "style", "display:flex;align-items:center;justify-content:center;height:100vh;position:relative;z-index:100");
        builder.OpenComponent<MudCard>(4);
        builder.AddComponentParameter(5, "Style", "padding:2em");
        // The card body is supplied as a RenderFragment delegate, so BuildCardContent runs in the
        // card's own render scope with its sequence numbers starting again at 0.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
        builder.CloseElement();

        if (IsDebug)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "style", "position: absolute;bottom: 10px;left: 10px;right: 10px;background: #f00;");
            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "style", "padding:5px;color:#fff");
            builder.AddContent(11, Exception);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 8);
        builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildStackContent);
        builder.CloseComponent();
    }

    private void BuildStackContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudImage>(0);
        // Each click goes to OnRobotClick, which counts clicks to reveal the exception details.
        builder.AddComponentParameter(1, "onclick", (Action)OnRobotClick);
        builder.AddComponentParameter(2, "Width", 150);
        builder.AddComponentParameter(3, "Src", ImageUrlLoader.GetImageUrl("robot.png"));
        builder.AddComponentParameter(4, "data-testid", "image-robot");
        builder.CloseComponent();

        builder.OpenComponent<MudText>(5);
        builder.AddComponentParameter(6, "Typo", Typo.h4);
        builder.AddComponentParameter(7, "data-testid", "text-sorry");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
            text.AddContent(0, (string)Localize["Common.SorrySomethingWentWrong"])));
        builder.CloseComponent();

        builder.OpenComponent<MudStack>(9);
        builder.AddComponentParameter(10, "Spacing", 0);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildActions);
        builder.CloseComponent();
    }

    private void BuildActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCheckBox<bool>>(0);
        builder.AddComponentParameter(1, "Size", Size.Small);
        builder.AddComponentParameter(2, "Label", (string)Localize["Common.ErrorSendFeedback"]);
        builder.AddComponentParameter(3, "data-testid", "checkbox-feedback");
        // Value and ValueChanged together act as a manual two-way binding. The callback is created
        // with this as receiver, so each change re-renders the component with the new
        // _sendSupport.
        builder.AddComponentParameter(4, "Value", _sendSupport);
        builder.AddComponentParameter(5, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => { _sendSupport = value; }));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(6);
        // The forceLoad flag reloads the whole application from its base path instead of routing
        // inside the running client.
        builder.AddComponentParameter(7, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => Navigation.NavigateTo("", true)));
        builder.AddComponentParameter(8, "Variant", Variant.Filled);
        builder.AddComponentParameter(9, "Color", Color.Primary);
        builder.AddComponentParameter(10, "data-testid", "button-reload");
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(text =>
            text.AddContent(0, (string)Localize["Common.ReloadApplication"])));
        builder.CloseComponent();
    }

    /// <summary>
    /// The navigation is never cancelled here. The method only sends a report when _sendSupport is
    /// set, then lets the navigation go ahead.
    /// </summary>
    private Task OnBeforeInternalNavigation(LocationChangingContext context)
    {
        if (_sendSupport)
        {
            // Any failure while building or sending the report is swallowed, so the navigation
            // still goes ahead.
            try
            {
                var sb = new StringBuilder();
                sb.Append("Version: ").AppendLine(DevicePlatformService.GetAppVersion());
                sb.AppendLine();
                sb.AppendLine("Exception:");
                sb.AppendLine(Exception.ToString());
                // A new client is created for each report from the URL and license held in
                // SupportSettings.
                var nc = NotificationCenterClientFactory.CreateNotificationCenterClient(SupportSettings.NotificationCenterUrl, SupportSettings.NotificationCenterLicense);
                nc.SendEmail(SupportSettings.ExceptionReceiver, "RMS-App Unhandled Exception", sb.ToString());
            }
            catch { }
        }
        return Task.CompletedTask;
    }

    private int _robotClickCount = 0;
    private DateTime _firstRobotClick = DateTime.MinValue;
    /// <summary>
    /// This is async void because MudImage receives it as a plain Action, so the awaited dialog is
    /// not observed by the caller.
    /// </summary>
    private async void OnRobotClick()
    {
        // A click more than 3 seconds after the first one starts a new series. For example, clicks
        // at 0, 1, 2, 2.5 and 2.9 s reach a count of 5 and show the dialog. A click at 3.5 s would
        // instead reset the count to 1.
        if ((DateTime.Now - _firstRobotClick).TotalSeconds > 3)
        {
            _firstRobotClick = DateTime.Now;
            _robotClickCount = 1;
        }
        else
        {
            _robotClickCount++;
            if (_robotClickCount >= 5)
            {
                // Setting this to MinValue makes the next click start a fresh series, so the
                // dialog needs another five clicks.
                _firstRobotClick = DateTime.MinValue;
                await DialogService.ShowMessageBox("Exception", Exception.ToString());
            }
        }
    }
}
