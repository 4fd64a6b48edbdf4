/*
 * Declares the entry point of a fluent builder, where ForProperty takes a lambda selecting a
 * property of T.
 */
using System;
using System.Linq.Expressions;

namespace Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper.Builder
{
    internal interface IPropertyInfoMapperBuilder<T>
    {
        IPropertyInfoMapperBuilderForProperty<T> ForProperty(Expression<Func<T, object>> expression);
    }
}
