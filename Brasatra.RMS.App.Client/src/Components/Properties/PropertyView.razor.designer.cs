using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Utilities;

namespace Brasatra.RMS.App.Client.Components.Properties {
    
    
    /// <summary>
    /// PropertyView component.
    /// </summary>
    public partial class PropertyView : global::Microsoft.AspNetCore.Components.ComponentBase {
        
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
            __builder.AddMarkupContent(0, "<style>\r\n\r\n    .prop-entry-stack {\r\n        align-items: center;\r\n    }\r\n\r\n        .prop-entry-stack .mud-select {\r\n            flex: 1;\r\n        }\r\n\r\n    .prop-entry-description {\r\n        font-stretch: condensed;\r\n        flex: 1;\r\n    }\r\n\r\n    .prop-entry-value {\r\n        flex: 1;\r\n        text-align: end;\r\n    }\r\n\r\n        .prop-entry-value input {\r\n            text-align: end;\r\n        }\r\n\r\n        .prop-entry-value .mud-checkbox .mud-icon-button {\r\n            left: 12px;\r\n        }\r\n</style>\r\n");
            __builder.OpenComponent<global::MudBlazor.MudExpansionPanels>(1);
            __builder.AddComponentParameter(2, "MultiExpansion", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(MultiExpansion));
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                if (Properties != null)
                {
                    foreach (var category in from x in Properties
                                              group x by x.CategoryName)
                    {
                        __builder2.OpenComponent<global::MudBlazor.MudExpansionPanel>(4);
                        __builder2.AddComponentParameter(5, "data-testid", "category-" + (category.FirstOrDefault()?.CategoryKey));
                        __builder2.AddComponentParameter(6, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(category.Key));
                        __builder2.AddComponentParameter(7, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("margin-top:8px;background-color:" + Colors.Gray.Lighten5 + ";"));
                        __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.OpenComponent<global::MudBlazor.MudStack>(9);
                            __builder3.AddComponentParameter(10, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                            __builder3.AddAttribute(11, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                                foreach (var property in category)
                                {
                                    __builder4.OpenComponent<global::MudBlazor.MudStack>(12);
                                    __builder4.AddComponentParameter(13, "Class", "prop-entry-stack");
                                    __builder4.AddComponentParameter(14, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                    __builder4.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                        __builder5.OpenComponent<global::MudBlazor.MudText>(16);
                                        __builder5.AddComponentParameter(17, "Class", "mr-1 prop-entry-description");
                                        __builder5.AddAttribute(18, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                            __builder6.AddContent(19, property.DisplayName);
                                        }
                                        ));
                                        __builder5.CloseComponent();

                                        if (property.EnumList != null)
                                        {
                                            __builder5.OpenElement(20, "div");
                                            __builder5.AddAttribute(21, "Class", "prop-entry-value");
                                            __builder5.AddAttribute(22, "data-testid", "select-" + (property.PropertyName));
                                            __builder5.OpenComponent<global::MudBlazor.MudSelect<System.Int32>>(23);
                                            __builder5.AddComponentParameter(24, "Label", "");
                                            __builder5.AddComponentParameter(25, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(property.ReadOnly));
                                            __builder5.AddComponentParameter(26, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(Variant.Outlined));
                                            __builder5.AddComponentParameter(27, "AnchorOrigin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(Origin.BottomCenter));
                                            __builder5.AddComponentParameter(28, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Margin>(Margin.Dense));
                                            __builder5.AddComponentParameter(29, "Style", "background-color:white; width:100%");
                                            __builder5.AddComponentParameter(30, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(property.IntValue));
                                            __builder5.AddComponentParameter(31, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Int32>(this, __value => property.IntValue = __value, property.IntValue))));
                                            __builder5.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                                foreach (var item in property.EnumList.Keys)
                                                {
                                                    __builder6.OpenComponent<global::MudBlazor.MudSelectItem<System.Int32>>(33);
                                                    __builder6.AddComponentParameter(34, "data-testid", "property-" + (property.PropertyName));
                                                    __builder6.AddComponentParameter(35, "Value", item);
                                                    __builder6.AddComponentParameter(36, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                                        __builder7.AddContent(37, property.EnumList[item]);
                                                    }
                                                    ));
                                                    __builder6.CloseComponent();
                                                }
                                            }
                                            ));
                                            __builder5.CloseComponent();
                                            __builder5.CloseElement();
                                        }
                                        else if (property.PropertyType == typeof(bool))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudCheckBox<System.Boolean>>(38);
                                            __builder5.AddComponentParameter(39, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(40, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(41, "Disabled", property.ReadOnly);
                                            __builder5.AddComponentParameter(42, "Value", property.BoolValue);
                                            __builder5.AddComponentParameter(43, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Boolean>(this, __value => property.BoolValue = __value, property.BoolValue)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(TimeSpan))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<global::System.TimeSpan>>(44);
                                            __builder5.AddComponentParameter(45, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(46, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(47, "Mask", new PatternMask("00:00:00"));
                                            __builder5.AddComponentParameter(48, "Disabled", property.ReadOnly);
                                            __builder5.AddComponentParameter(49, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(50, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(51, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(52, "Value", (global::System.TimeSpan)(property.TimeSpanValue));
                                            __builder5.AddComponentParameter(53, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.TimeSpan>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.TimeSpan>(this, __value => property.TimeSpanValue = __value, property.TimeSpanValue)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(System.Drawing.Color))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudColorPicker>(54);
                                            __builder5.AddComponentParameter(55, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(56, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(57, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(property.ReadOnly));
                                            __builder5.AddComponentParameter(58, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Utilities.MudColor>((MudColor)property.Value));
                                            __builder5.AddComponentParameter(59, "ShowToolbar", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder5.AddComponentParameter(60, "ShowColorField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder5.AddComponentParameter(61, "ShowModeSwitch", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder5.AddComponentParameter(62, "ShowAlpha", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                            __builder5.AddComponentParameter(63, "Label", "");
                                            __builder5.AddComponentParameter(64, "PickerVariant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.PickerVariant>(PickerVariant.Inline));
                                            __builder5.AddComponentParameter(65, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(property.Value));
                                            __builder5.AddComponentParameter(66, "TextChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => property.Value = __value, property.Value))));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.ReadOnly)
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudText>(67);
                                            __builder5.AddComponentParameter(68, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(69, "Class", "prop-entry-value ma-2");
                                            __builder5.AddAttribute(70, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                                __builder6.AddContent(71, property.Value);
                                            }
                                            ));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(float))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<System.String>>(72);
                                            __builder5.AddComponentParameter(73, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(74, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(75, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(76, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(77, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(78, "Text", (global::System.String)(property.Value));
                                            __builder5.AddComponentParameter(79, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.String>(this, __value => property.Value = __value, property.Value)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(int))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<global::System.Int32>>(80);
                                            __builder5.AddComponentParameter(81, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(82, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(83, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(84, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(85, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(86, "Value", (global::System.Int32)(property.IntValue));
                                            __builder5.AddComponentParameter(87, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Int32>(this, __value => property.IntValue = __value, property.IntValue)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(short))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<global::System.Int16>>(88);
                                            __builder5.AddComponentParameter(89, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(90, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(91, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(92, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(93, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(94, "Value", (global::System.Int16)(property.ShortValue));
                                            __builder5.AddComponentParameter(95, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int16>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Int16>(this, __value => property.ShortValue = __value, property.ShortValue)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(ushort))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<global::System.UInt16>>(96);
                                            __builder5.AddComponentParameter(97, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(98, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(99, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(100, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(101, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(102, "Value", (global::System.UInt16)(property.UShortValue));
                                            __builder5.AddComponentParameter(103, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.UInt16>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.UInt16>(this, __value => property.UShortValue = __value, property.UShortValue)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.PropertyType == typeof(byte))
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<global::System.Byte>>(104);
                                            __builder5.AddComponentParameter(105, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(106, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(107, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(108, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(109, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(110, "Value", (global::System.Byte)(property.ByteValue));
                                            __builder5.AddComponentParameter(111, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Byte>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Byte>(this, __value => property.ByteValue = __value, property.ByteValue)));
                                            __builder5.CloseComponent();
                                        }
                                        else if (property.Password)
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<System.String>>(112);
                                            __builder5.AddComponentParameter(113, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(114, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(115, "Label", "");
                                            __builder5.AddComponentParameter(116, "InputType", InputType.Password);
                                            __builder5.AddComponentParameter(117, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(118, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(119, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(120, "Text", (global::System.String)(property.Value));
                                            __builder5.AddComponentParameter(121, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.String>(this, __value => property.Value = __value, property.Value)));
                                            __builder5.CloseComponent();
                                        }
                                        else
                                        {
                                            __builder5.OpenComponent<global::MudBlazor.MudTextField<System.String>>(122);
                                            __builder5.AddComponentParameter(123, "data-testid", "property-" + (property.PropertyName));
                                            __builder5.AddComponentParameter(124, "Class", "prop-entry-value");
                                            __builder5.AddComponentParameter(125, "Label", "");
                                            __builder5.AddComponentParameter(126, "Variant", Variant.Outlined);
                                            __builder5.AddComponentParameter(127, "Margin", Margin.Dense);
                                            __builder5.AddComponentParameter(128, "Style", "background-color:white");
                                            __builder5.AddComponentParameter(129, "Text", (global::System.String)(property.Value));
                                            __builder5.AddComponentParameter(130, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.String>(this, __value => property.Value = __value, property.Value)));
                                            __builder5.CloseComponent();
                                        }
                                    }
                                    ));
                                    __builder4.CloseComponent();
                                }
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                }
            }
            ));
            __builder.CloseComponent();
        }
    }
}
