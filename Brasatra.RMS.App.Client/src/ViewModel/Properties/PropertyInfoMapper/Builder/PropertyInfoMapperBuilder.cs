/*
 * Collects editor metadata for properties of T through a fluent API. ForProperty resolves a lambda
 * such as x => x.Name to T's PropertyInfo and returns a per-property builder whose HasCategory,
 * IsBrowsable and IsPassword calls fill in a PropertyInfoData. Builders are stored per
 * PropertyInfo, so naming the same property again continues on the same data, and each
 * per-property builder can switch to another property through ForProperty. GetData then hands out
 * every configured property with its data.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper.Builder
{
    /// <inheritdoc cref="IPropertyInfoMapperBuilder{T}"/>
    internal class PropertyInfoMapperBuilder<T> : IPropertyInfoMapperBuilder<T>
    {
        /// <summary>
        /// Public properties of T keyed by name and read once per builder; lambdas are matched
        /// against it by member name only.
        /// </summary>
        private readonly Dictionary<string, PropertyInfo> _reflectionProperties =
            typeof(T).GetProperties().ToDictionary(p => p.Name, p => p);

        /// <summary>
        /// Holds one per-property builder for each property named so far; a property never passed
        /// to ForProperty does not appear in GetData.
        /// </summary>
        private readonly Dictionary<PropertyInfo, PropertyInfoMapperBuilderWithProperty> _properties = new();

        /// <summary>Gets all property-description pairs accumulated by this builder.</summary>
        /// <returns>Collection of <see cref="PropertyInfo"/> and <see cref="PropertyInfoData"/> tuples.</returns>
        public ICollection<(PropertyInfo PropertyInfo, PropertyInfoData PropertyInfoData)> GetData()
        {
            var result = new List<(PropertyInfo PropertyInfo, PropertyInfoData PropertyInfoData)>();

            // Only the PropertyInfoData objects are handed out, not the builders; the list holds
            // references to the same objects, so later configuration calls still change them.
            foreach (var property in _properties)
            {
                result.Add((property.Key, property.Value.PropertyInfoData));
            }

            return result;
        }

        /// <inheritdoc/>
        public IPropertyInfoMapperBuilderForProperty<T> ForProperty(Expression<Func<T, object?>> expression)
        {
            var propertyInfo = GetPropertyInfo(expression);

            // Repeated calls for the same property return the existing builder, so configuring x
            // => x.Name twice merges into one entry, with later setter calls overwriting earlier
            // ones.
            if (!_properties.TryGetValue(propertyInfo, out var result))
            {
                _properties[propertyInfo] = result = new PropertyInfoMapperBuilderWithProperty(this, propertyInfo);
            }

            return result;
        }

        private PropertyInfo GetPropertyInfo(Expression<Func<T, object?>> expression)
        {
            string? name = null;

            // expression for properties of type object
            if (expression?.Body is UnaryExpression { Operand: MemberExpression prop1 })
            {
                name = prop1.Member.Name;
            }
            // expression for any other type
            else if (expression?.Body is MemberExpression prop2)
            {
                name = prop2.Member.Name;
            }

            if (name is not null && _reflectionProperties.TryGetValue(name, out var result))
            {
                return result;
            }

            // Reached for a null expression, for a body in neither form above (such as a method
            // call), or for a member name that is not a property of T.
            throw new ArgumentException($"The expression doesn't indicate a valid property. [ {expression} ]");
        }

        private class PropertyInfoMapperBuilderWithProperty : IPropertyInfoMapperBuilderForProperty<T>
        {
            private readonly PropertyInfoMapperBuilder<T> _builder;

            public PropertyInfoMapperBuilderWithProperty(PropertyInfoMapperBuilder<T> builder, PropertyInfo property)
            {
                _builder = builder;
                PropertyInfo = property;
                PropertyInfoData = new PropertyInfoData();
            }

            /// <summary>Gets the <see cref="PropertyInfo"/> of the property this builder is configured for.</summary>
            public PropertyInfo PropertyInfo { get; }

            /// <summary>Gets the accumulated <see cref="PropertyInfoData"/> for the property.</summary>
            public PropertyInfoData PropertyInfoData { get; }

            /// <inheritdoc/>
            public IPropertyInfoMapperBuilderForProperty<T> ForProperty(Expression<Func<T, object?>> expression)
                => _builder.ForProperty(expression);

            /// <inheritdoc/>
            public IPropertyInfoMapperBuilderForProperty<T> HasCategory(string category)
            {
                PropertyInfoData.Category = category;
                // Returning this lets calls chain on the same property; a later HasCategory call
                // replaces the earlier category.
                return this;
            }

            /// <inheritdoc/>
            public IPropertyInfoMapperBuilderForProperty<T> IsBrowsable(bool? browsable)
            {
                // Null is stored as given, so passing it resets the flag to unset rather than to
                // false.
                PropertyInfoData.Browsable = browsable;
                return this;
            }

            /// <inheritdoc/>
            public IPropertyInfoMapperBuilderForProperty<T> IsPassword(bool? password)
            {
                PropertyInfoData.Password = password;
                return this;
            }
        }
    }
}
