/*
 * Renders a device's property page as a hand-built Blazor render tree over a PropertiesViewModel,
 * and routes its buttons to the view model's asynchronous actions. BuildRenderTree always shows an
 * error line and a properties card, and adds a sensor-data card only when the view model reports a
 * sensor data file. Every displayed value and every enabled state is read from ViewModel when its
 * fragment renders, so changes appear only after a re-render. HandlePropertyChanged provides that
 * re-render. Read, Write and WriteSensorData each await one view model call and turn a failed
 * result that carries text into an error snackbar.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Components.Properties;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.ViewModel.Device.Properties;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.Resources.Icons;

namespace Brasatra.RMS.App.Client.Components.Device.Properties {

    /// <summary>
    /// Keeps no state of its own. Text, lists, selections and enable flags all come from ViewModel,
    /// and the only local logic is the Is*Disabled predicates and the error reporting after each
    /// action.
    /// </summary>
    public class Properties : BaseViewModelComponent<PropertiesViewModel> {

        /// <summary>
        /// Used only to show error messages returned by the three view model actions.
        /// </summary>
        [Inject] private MudBlazor.ISnackbar Snackbar { get; set; }
        /// <summary>
        /// Each lookup returns a LocalizedString. The (string) casts below use its implicit
        /// conversion, which yields the localized value.
        /// </summary>
        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<Lib.Resources.App> Localize { get; set; }

        /// <summary>
        /// The integer passed to every builder call is a sequence number that Blazor's diff uses to
        /// match output between renders. Each number must stay a fixed literal tied to its position
        /// in the code. Computing them or reordering them silently breaks the diffing. Numbers
        /// continue across the helper methods so that no two positions share one.
        /// </summary>
        protected override void BuildRenderTree( RenderTreeBuilder builder ) {

            builder.OpenComponent<MudText>( 0 );
            builder.AddComponentParameter( 1, "Color", Color.Error );
            // The error line is always emitted, even when DebugErrorMessage is empty. The lambda
            // reads the message only when the fragment runs, so it shows the value current at
            // render time.
            builder.AddAttribute( 2, "ChildContent", (RenderFragment)( text => text.AddContent( 3, ViewModel.DebugErrorMessage ) ) );
            builder.CloseComponent();
            // Adds a literal line break as a text node between the error line and the grid. It has
            // no effect on behaviour.
            builder.AddMarkupContent( 4, "\r\n" );

            builder.OpenComponent<MudGrid>( 5 );
            builder.AddComponentParameter( 6, "Spacing", 2 );
            builder.AddComponentParameter( 7, "Justify", Justify.FlexStart );
            builder.AddComponentParameter( 8, "Class", "grid-max-width" );
            builder.AddAttribute( 9, "ChildContent", (RenderFragment)( grid => {

                // The properties card always renders first. Its sequence numbers run from 10 to
                // 78, and the sensor card's start at 79, so both helpers can share the grid
                // fragment without colliding.
                BuildPropertiesItem( grid );

                // HasSensorDataFile alone decides whether the sensor card exists. While it is
                // false, the selection and write controls below are never built.
                if ( ViewModel.HasSensorDataFile ) {
                    BuildSensorDataItem( grid );
                }

            } ) );
            builder.CloseComponent();

        }

        /// <summary>
        /// Builds the card with the device title, serial number, read/write status, the Read and
        /// Write buttons, and the property list or a no-data note.
        /// </summary>
        private void BuildPropertiesItem( RenderTreeBuilder grid ) {

            grid.OpenComponent<MudItem>( 10 );
            // Span 12 at xs, sm and md makes the card take the full grid row at each of these
            // breakpoints.
            grid.AddComponentParameter( 11, "xs", 12 );
            grid.AddComponentParameter( 12, "sm", 12 );
            grid.AddComponentParameter( 13, "md", 12 );
            grid.AddAttribute( 14, "ChildContent", (RenderFragment)( item => {

                item.OpenComponent<MudCard>( 15 );
                item.AddAttribute( 16, "ChildContent", (RenderFragment)( card => {

                    card.OpenComponent<MudCardHeader>( 17 );
                    card.AddAttribute( 18, "CardHeaderContent", (RenderFragment)( header => {

                        header.OpenComponent<MudText>( 19 );
                        // The data-testid values are passed through to the rendered element and
                        // give selectors a stable name, independent of the localized text.
                        header.AddComponentParameter( 20, "data-testid", "device-name" );
                        header.AddComponentParameter( 21, "Typo", Typo.h4 );
                        header.AddComponentParameter( 22, "Style", "color:var(--mud-palette-primary)" );
                        header.AddAttribute( 23, "ChildContent", (RenderFragment)( text => text.AddContent( 24, ViewModel.TypeDescription ) ) );
                        header.CloseComponent();
                        header.AddMarkupContent( 25, "\r\n                    " );

                        header.OpenComponent<MudText>( 26 );
                        header.AddComponentParameter( 27, "data-testid", "device-serial" );
                        header.AddComponentParameter( 28, "Typo", Typo.body1 );
                        header.AddComponentParameter( 29, "Style", "color:var(--mud-palette-primary)" );
                        header.AddAttribute( 30, "ChildContent", (RenderFragment)( text => text.AddContent( 31, ViewModel.DeviceSerial ) ) );
                        header.CloseComponent();

                    } ) );
                    card.CloseComponent();
                    card.AddMarkupContent( 32, "\r\n            " );

                    card.OpenComponent<MudCardContent>( 33 );
                    card.AddAttribute( 34, "ChildContent", (RenderFragment)( content => {

                        content.OpenComponent<MudStack>( 35 );
                        content.AddComponentParameter( 36, "Spacing", 1 );
                        content.AddAttribute( 37, "ChildContent", (RenderFragment)( stack => {

                            stack.OpenComponent<MudStack>( 38 );
                            stack.AddComponentParameter( 39, "Spacing", 2 );
                            stack.AddComponentParameter( 40, "Row", true );
                            stack.AddComponentParameter( 41, "AlignItems", AlignItems.Center );
                            stack.AddComponentParameter( 42, "Justify", Justify.FlexEnd );
                            stack.AddAttribute( 43, "ChildContent", (RenderFragment)( row => {

                                row.OpenComponent<MudText>( 44 );
                                row.AddComponentParameter( 45, "data-testid", "readwrite-status" );
                                row.AddComponentParameter( 46, "Typo", Typo.body2 );
                                row.AddComponentParameter( 47, "Style", "color:var(--mud-palette-primary)" );
                                row.AddComponentParameter( 48, "Class", "flex-grow-1" );
                                row.AddAttribute( 49, "ChildContent", (RenderFragment)( text => text.AddContent( 50, ViewModel.ReadWriteStatus ) ) );
                                row.CloseComponent();
                                row.AddMarkupContent( 51, "\r\n                        " );

                                row.OpenComponent<MudButton>( 52 );
                                row.AddComponentParameter( 53, "data-testid", "read-properties" );
                                row.AddComponentParameter( 54, "Variant", Variant.Filled );
                                row.AddComponentParameter( 55, "Size", Size.Small );
                                row.AddComponentParameter( 56, "Color", Color.Primary );
                                // Create binds Read, which takes no arguments, as the click
                                // handler, with this component as the receiver. The MouseEventArgs
                                // is discarded.
                                row.AddComponentParameter( 57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>( this, Read ) );
                                // Disabled is evaluated once per render. The button therefore only
                                // becomes enabled or disabled after a re-render, such as the one
                                // HandlePropertyChanged requests.
                                row.AddComponentParameter( 58, "Disabled", IsReadDisabled() );
                                // The device-read icon is passed through ColorReplaceRgb with
                                // "#ffffff" before it is given to the button.
                                row.AddComponentParameter( 59, "StartIcon", BrasatraIcons.ColorReplaceRgb( BrasatraIcons.DeviceRead, "#ffffff" ) );
                                row.AddAttribute( 60, "ChildContent", (RenderFragment)( text => text.AddContent( 61, (string)Localize["Common.Read"] ) ) );
                                row.CloseComponent();
                                row.AddMarkupContent( 62, "\r\n                        " );

                                row.OpenComponent<MudButton>( 63 );
                                row.AddComponentParameter( 64, "data-testid", "write-properties" );
                                row.AddComponentParameter( 65, "Variant", Variant.Filled );
                                row.AddComponentParameter( 66, "Size", Size.Small );
                                row.AddComponentParameter( 67, "Color", Color.Primary );
                                row.AddComponentParameter( 68, "OnClick", EventCallback.Factory.Create<MouseEventArgs>( this, Write ) );
                                row.AddComponentParameter( 69, "Disabled", IsWriteDisabled() );
                                row.AddComponentParameter( 70, "StartIcon", BrasatraIcons.ColorReplaceRgb( BrasatraIcons.DeviceWrite, "#ffffff" ) );
                                row.AddAttribute( 71, "ChildContent", (RenderFragment)( text => text.AddContent( 72, (string)Localize["Common.Write"] ) ) );
                                row.CloseComponent();

                            } ) );
                            stack.CloseComponent();

                            // When the sequence is empty, a localized "no data" note in italics
                            // replaces the property view. Any() is evaluated on each render, so
                            // the view switches as soon as properties appear.
                            if ( !ViewModel.Properties.Any() ) {
                                stack.OpenElement( 73, "p" );
                                stack.OpenElement( 74, "em" );
                                stack.AddContent( 75, (string)Localize["Common.NoData"] );
                                stack.CloseElement();
                                stack.CloseElement();
                            } else {
                                stack.OpenComponent<PropertyView>( 76 );
                                // The view model's collection is handed to PropertyView as is.
                                // MultiExpansion is set to true.
                                stack.AddComponentParameter( 77, "Properties", ViewModel.Properties );
                                stack.AddComponentParameter( 78, "MultiExpansion", true );
                                stack.CloseComponent();
                            }

                        } ) );
                        content.CloseComponent();

                    } ) );
                    card.CloseComponent();

                } ) );
                item.CloseComponent();

            } ) );
            grid.CloseComponent();

        }

        /// <summary>
        /// Builds the sensor-data card: a status line with its Write button, the current sensor
        /// file name, and a dropdown of available sensor files.
        /// </summary>
        private void BuildSensorDataItem( RenderTreeBuilder grid ) {

            grid.OpenComponent<MudItem>( 79 );
            grid.AddComponentParameter( 80, "xs", 12 );
            grid.AddComponentParameter( 81, "sm", 12 );
            grid.AddComponentParameter( 82, "md", 12 );
            grid.AddAttribute( 83, "ChildContent", (RenderFragment)( item => {

                item.OpenComponent<MudCard>( 84 );
                item.AddAttribute( 85, "ChildContent", (RenderFragment)( card => {

                    card.OpenComponent<MudCardHeader>( 86 );
                    card.AddAttribute( 87, "CardHeaderContent", (RenderFragment)( header => {

                        header.OpenComponent<MudText>( 88 );
                        header.AddComponentParameter( 89, "Class", "flex-grow-1" );
                        header.AddComponentParameter( 90, "Typo", Typo.h5 );
                        header.AddComponentParameter( 91, "Style", "color:var(--mud-palette-primary)" );
                        header.AddAttribute( 92, "ChildContent", (RenderFragment)( text => text.AddContent( 93, (string)Localize["Properties.SensorData"] ) ) );
                        header.CloseComponent();

                    } ) );
                    card.CloseComponent();
                    card.AddMarkupContent( 94, "\r\n                " );

                    card.OpenComponent<MudCardContent>( 95 );
                    card.AddAttribute( 96, "ChildContent", (RenderFragment)( content => {

                        content.OpenComponent<MudStack>( 97 );
                        content.AddComponentParameter( 98, "Spacing", 1 );
                        content.AddAttribute( 99, "ChildContent", (RenderFragment)( stack => {

                            stack.OpenComponent<MudStack>( 100 );
                            stack.AddComponentParameter( 101, "Spacing", 2 );
                            stack.AddComponentParameter( 102, "Row", true );
                            stack.AddComponentParameter( 103, "AlignItems", AlignItems.Center );
                            stack.AddComponentParameter( 104, "Justify", Justify.FlexEnd );
                            stack.AddAttribute( 105, "ChildContent", (RenderFragment)( row => {

                                row.OpenComponent<MudText>( 106 );
                                row.AddComponentParameter( 107, "data-testid", "sensordatawrite-status" );
                                row.AddComponentParameter( 108, "Typo", Typo.body2 );
                                row.AddComponentParameter( 109, "Style", "color:var(--mud-palette-primary)" );
                                row.AddComponentParameter( 110, "Class", "flex-grow-1" );
                                row.AddAttribute( 111, "ChildContent", (RenderFragment)( text => text.AddContent( 112, ViewModel.SensorDataWriteStatus ) ) );
                                row.CloseComponent();
                                row.AddMarkupContent( 113, "\r\n                            " );

                                row.OpenComponent<MudButton>( 114 );
                                row.AddComponentParameter( 115, "data-testid", "sensordata-write" );
                                row.AddComponentParameter( 116, "Variant", Variant.Filled );
                                row.AddComponentParameter( 117, "Size", Size.Small );
                                row.AddComponentParameter( 118, "Color", Color.Primary );
                                row.AddComponentParameter( 119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>( this, WriteSensorData ) );
                                // Unlike the properties Write button, this one also stays disabled
                                // until a sensor file has been selected.
                                row.AddComponentParameter( 120, "Disabled", IsSensorDataWriteDisabled() );
                                row.AddComponentParameter( 121, "StartIcon", BrasatraIcons.ColorReplaceRgb( BrasatraIcons.DeviceWrite, "#ffffff" ) );
                                row.AddAttribute( 122, "ChildContent", (RenderFragment)( text => text.AddContent( 123, (string)Localize["Common.Write"] ) ) );
                                row.CloseComponent();

                            } ) );
                            stack.CloseComponent();
                            stack.AddMarkupContent( 124, "\r\n\r\n                        " );

                            stack.OpenComponent<MudStack>( 125 );
                            stack.AddComponentParameter( 126, "Class", "prop-entry-stack mud-elevation-1 py-3" );
                            stack.AddComponentParameter( 127, "Row", true );
                            // The grey background comes from MudBlazor's palette constant,
                            // concatenated into the inline style on each render.
                            stack.AddComponentParameter( 128, "Style", "background-color:" + Colors.Gray.Lighten5 + ";padding-left:24px;padding-right:24px;" );
                            stack.AddAttribute( 129, "ChildContent", (RenderFragment)( row => {

                                row.OpenComponent<MudText>( 130 );
                                row.AddComponentParameter( 131, "Class", "mr-1 prop-entry-description" );
                                row.AddAttribute( 132, "ChildContent", (RenderFragment)( text => text.AddContent( 133, (string)Localize["Properties.CurrentSensorFile"] ) ) );
                                row.CloseComponent();
                                row.AddMarkupContent( 134, "\r\n                            " );

                                row.OpenComponent<MudText>( 135 );
                                row.AddComponentParameter( 136, "data-testid", "current-sensorfile" );
                                row.AddComponentParameter( 137, "Style", "flex:1" );
                                // Shows the name of the sensor file the view model currently
                                // reports. It is separate from the dropdown selection below, which
                                // only picks the next file to write.
                                row.AddAttribute( 138, "ChildContent", (RenderFragment)( text => text.AddContent( 139, ViewModel.SensorDataFileName ) ) );
                                row.CloseComponent();

                            } ) );
                            stack.CloseComponent();
                            stack.AddMarkupContent( 140, "\r\n\r\n                        " );

                            stack.OpenComponent<MudStack>( 141 );
                            stack.AddComponentParameter( 142, "Class", "prop-entry-stack mud-elevation-1" );
                            stack.AddComponentParameter( 143, "Row", true );
                            // Matches the row above, but adds a bottom border to close the pair
                            // visually.
                            stack.AddComponentParameter( 144, "Style", "background-color:" + Colors.Gray.Lighten5 + ";padding-left:24px;padding-right:24px;border-bottom: 1px solid var(--mud-palette-lines-default);" );
                            stack.AddAttribute( 145, "ChildContent", (RenderFragment)( row => {

                                row.OpenComponent<MudText>( 146 );
                                row.AddComponentParameter( 147, "Class", "mr-1 prop-entry-description" );
                                row.AddAttribute( 148, "ChildContent", (RenderFragment)( text => text.AddContent( 149, (string)Localize["Common.SelectFile"] ) ) );
                                row.CloseComponent();
                                row.AddMarkupContent( 150, "\r\n                            " );

                                // The plain div wraps the select. Its attributes are set with
                                // AddAttribute because it is an element, not a component.
                                row.OpenElement( 151, "div" );
                                row.AddAttribute( 152, "Class", "prop-entry-value" );
                                row.AddAttribute( 153, "data-testid", "select-sensorfile" );

                                row.OpenComponent<MudSelect<NtcSensorData>>( 154 );
                                row.AddComponentParameter( 155, "data-testid", "sensordata-select" );
                                row.AddComponentParameter( 156, "Variant", Variant.Outlined );
                                row.AddComponentParameter( 157, "AnchorOrigin", Origin.BottomCenter );
                                row.AddComponentParameter( 158, "Margin", Margin.Dense );
                                row.AddComponentParameter( 159, "Style", "background-color:white; width:100%" );
                                // Value and ValueChanged together form a manual two-way binding.
                                // The select shows SelectedSensorDataFile, and each pick is
                                // written straight back to the view model.
                                row.AddComponentParameter( 160, "Value", ViewModel.SelectedSensorDataFile );
                                // Setting the selection changes what IsSensorDataWriteDisabled
                                // returns. For example, going from null to a file enables the
                                // sensor Write button on the next render.
                                row.AddComponentParameter( 161, "ValueChanged", EventCallback.Factory.Create<NtcSensorData>( this, value => ViewModel.SelectedSensorDataFile = value ) );
                                row.AddAttribute( 162, "ChildContent", (RenderFragment)( options => {

                                    // The loop reuses sequence numbers 163 to 167 for every file.
                                    // Without @key, Blazor matches the items by position.
                                    // Reordering SensorDataFiles therefore updates the existing
                                    // items in place rather than moving them.
                                    foreach ( var file in ViewModel.SensorDataFiles ) {
                                        options.OpenComponent<MudSelectItem<NtcSensorData>>( 163 );
                                        options.AddComponentParameter( 164, "data-testid", "sensordata-file" );
                                        // Each option's value is the NtcSensorData object itself.
                                        // The selection therefore holds one of the same instances
                                        // enumerated here, and file.Name is only its label.
                                        options.AddComponentParameter( 165, "Value", file );
                                        options.AddComponentParameter( 166, "ChildContent", (RenderFragment)( text => text.AddContent( 167, file.Name ) ) );
                                        options.CloseComponent();
                                    }

                                } ) );
                                row.CloseComponent();

                                row.CloseElement();

                            } ) );
                            stack.CloseComponent();

                        } ) );
                        content.CloseComponent();

                    } ) );
                    card.CloseComponent();

                } ) );
                item.CloseComponent();

            } ) );
            grid.CloseComponent();

        }

        /// <summary>
        /// Updates may arrive outside the renderer's context, so InvokeAsync queues StateHasChanged
        /// onto it. The returned task is not awaited, and the method completes immediately for
        /// every property name, whatever the name is.
        /// </summary>
        protected override Task HandlePropertyChanged( string name ) {
            InvokeAsync( StateHasChanged );
            return Task.CompletedTask;
        }

        /// <summary>
        /// The button is enabled only when both flags are true. For example, ReadEnable = true with
        /// IsConnectable = false gives !(true &amp;&amp; false) = true, so the button is disabled.
        /// </summary>
        private bool IsReadDisabled() => !( ViewModel.ReadEnable && ViewModel.IsConnectable );

        /// <summary>
        /// Uses the same rule as IsReadDisabled, but with WriteEnable.
        /// </summary>
        private bool IsWriteDisabled() => !( ViewModel.WriteEnable && ViewModel.IsConnectable );

        /// <summary>
        /// All three conditions must hold for the button to be enabled. With WriteEnable and
        /// IsConnectable both true but no file selected, the result is !(true &amp;&amp; true
        /// &amp;&amp; false) = true, so the button is disabled.
        /// </summary>
        private bool IsSensorDataWriteDisabled() => !( ViewModel.WriteEnable && ViewModel.IsConnectable && ViewModel.SelectedSensorDataFile != null );

        /// <summary>
        /// Reports only failures that carry text. A successful result shows nothing even when a
        /// message is returned. A failure with an empty or whitespace message is also silent, which
        /// leaves ViewModel to surface it through ReadWriteStatus or DebugErrorMessage.
        /// </summary>
        private async Task Read() {

            var (result, message) = await ViewModel.Read();

            if ( result == false && !string.IsNullOrWhiteSpace( message ) ) {
                Snackbar.Add( message, Severity.Error );
            }

        }

        /// <summary>
        /// Applies the same reporting rule as Read, to the result of ViewModel.Write.
        /// </summary>
        private async Task Write() {

            var (result, message) = await ViewModel.Write();

            if ( result == false && !string.IsNullOrWhiteSpace( message ) ) {
                Snackbar.Add( message, Severity.Error );
            }

        }

        /// <summary>
        /// The sensor Write button is disabled while no file is selected, so clicks reach this
        /// method only with a selection present. The outcome is reported the same way as Read and
        /// Write.
        /// </summary>
        private async Task WriteSensorData() {

            var (result, message) = await ViewModel.WriteSensorData();

            if ( result == false && !string.IsNullOrWhiteSpace( message ) ) {
                Snackbar.Add( message, Severity.Error );
            }

        }
    }
}
