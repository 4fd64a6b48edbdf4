/*
 * Marks string properties that the configuration store keeps in secure storage instead of in its
 * JSON.
 */
namespace Brasatra.RMS.App.Lib.ConfigurationStore.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class SecretStringAttribute : Attribute
    {
        public SecretStringAttribute() { }
    }
}
