namespace Microsoft.Maui.Controls.Generated;

// Helper methods for interceptor - these reside in the namespace Microsoft.Maui.Controls.Generated so that they are accessible from the interceptors
// NOTE: This has to be a static class because the interceptors are also static
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.BindingSourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
static class GeneratedBindingInterceptors
{
	/// <summary>
	/// A setter is needed when values flow back to the source, either by explicit mode or, for
	/// Default, by the property's own default mode.
	/// </summary>
	private static bool ShouldUseSetter(BindingMode mode, BindableProperty bindableProperty) =>
		mode == BindingMode.OneWayToSource ||
		mode == BindingMode.TwoWay ||
		(mode == BindingMode.Default &&
		 (bindableProperty.DefaultBindingMode == BindingMode.OneWayToSource ||
		  bindableProperty.DefaultBindingMode == BindingMode.TwoWay));

	/// <summary>
	/// Without a property to consult, Default is treated as if it may write back, so a setter is
	/// kept.
	/// </summary>
	private static bool ShouldUseSetter(BindingMode mode) =>
		mode == BindingMode.OneWayToSource || mode == BindingMode.TwoWay || mode == BindingMode.Default;
}
