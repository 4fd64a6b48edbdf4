/*
 * Builds the app's root Blazor router in code: it searches this assembly and the client pages
 * assembly for routable pages. A match renders through RouteView with MainLayout as the default
 * layout, and anything else gets an alert message inside the same layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Brasatra.RMS.App.Client.Components.Main;
using System.Reflection;

namespace Brasatra.RMS.App.Host.Maui
{
    /// <summary>
    /// Shared imports component.
    /// </summary>
    public class _Imports
    {
        /// <summary>
        /// Executes the imports component.
        /// </summary>
        protected void Execute()
        {
        }
    }

    /// <summary>
    /// Root component that routes to the application's pages.
    /// </summary>
    public class Main : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Builds the router of the application.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers 0 to 11 let the renderer diff render trees between renders, so each
            // must stay a unique, increasing constant when this tree is edited.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Routing.Router>(0);
            __builder.AddComponentParameter(1, "AppAssembly", typeof(Main).Assembly);
            // Adding the assembly of the client Index page lets pages defined in the client
            // library match routes too.
            __builder.AddComponentParameter(2, "AdditionalAssemblies", new Assembly[] {
                typeof(Brasatra.RMS.App.Client.Pages.Index).Assembly
            });
            // RouteData carries the matched page type and its route parameters, and RouteView
            // renders that page inside MainLayout unless the page sets its own layout.
            __builder.AddAttribute(3, "Found", new Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.RouteData>((Microsoft.AspNetCore.Components.RouteData routeData) => (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.RouteView>(4);
                __builder2.AddComponentParameter(5, "RouteData", routeData);
                __builder2.AddComponentParameter(6, "DefaultLayout", typeof(MainLayout));
                __builder2.CloseComponent();
            }
            ));
            // An unmatched address has no route data, so LayoutView applies MainLayout explicitly
            // to keep the same frame around the message.
            __builder.AddAttribute(7, "NotFound", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.LayoutView>(8);
                __builder2.AddComponentParameter(9, "Layout", typeof(MainLayout));
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    __builder3.AddMarkupContent(11, "<p role=\"alert\">Sorry, there\'s nothing at this address.</p>");
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Closes the Router opened at sequence 0; every Open call needs a matching Close.
            __builder.CloseComponent();
        }
    }
}
