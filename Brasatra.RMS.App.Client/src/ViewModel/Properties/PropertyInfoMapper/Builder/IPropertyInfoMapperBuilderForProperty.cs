
/*
 * Declares the per-property stage of the fluent builder, where each setter returns the builder so
 * calls chain, and the inherited ForProperty moves the chain to another property.
 */
namespace Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper.Builder
{
    internal interface IPropertyInfoMapperBuilderForProperty<T> : IPropertyInfoMapperBuilder<T>
    {
        IPropertyInfoMapperBuilderForProperty<T> HasCategory(string category);

        IPropertyInfoMapperBuilderForProperty<T> IsBrowsable(bool? browsable);

        IPropertyInfoMapperBuilderForProperty<T> IsPassword(bool? password);
    }
}
