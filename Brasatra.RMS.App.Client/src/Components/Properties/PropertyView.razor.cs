/*
 * Holds inputs for a component that shows one expansion panel per category name, with an editor
 * for each property chosen by its type.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Brasatra.RMS.App.Client.ViewModel.Properties;
using System.Collections.Generic;

namespace Brasatra.RMS.App.Client.Components.Properties
{
    public partial class PropertyView : ComponentBase
    {
        /// <summary>
        /// When null, no panels render; editors write changes straight back onto each item.
        /// </summary>
        [Parameter] public IEnumerable<PropertyViewData> Properties { get; set; }
        /// <summary>
        /// Passed unchanged to the expansion panel container.
        /// </summary>
        [Parameter] public bool MultiExpansion { get; set; }
    }
}
