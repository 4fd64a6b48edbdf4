namespace Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper.Builder
{
    /// <summary>Carries per-property data used by <see cref="PropertyInfoMapperBuilder{T}"/>.</summary>
    internal class PropertyInfoData
    {
        /// <summary>Optional category grouping shown in property editors.</summary>
        public string? Category { get; set; }
        /// <summary>Whether the property is visible in property editors.</summary>
        public bool? Browsable { get; set; }
        /// <summary>Whether the property value should be masked as a password field.</summary>
        public bool? Password { get; set; }
    }
}
