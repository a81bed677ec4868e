/*
 * Carries per-property settings, a display name and three switches for documentation, query use
 * and writes in queries, and reads them back by reflection. Unlike the format markers, the
 * constructor accepts any display name, null included.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class PropertyConfigurationAttribute : Attribute
    {
        public PropertyConfigurationAttribute(string displayName, bool allowedInDocumentation, bool allowedInQueries, bool isWriteableInQueries)
        {
            DisplayName = displayName;
            AllowedInDocumentation = allowedInDocumentation;
            AllowedInQueries = allowedInQueries;
            IsWriteableInQueries = isWriteableInQueries;
        }

        public static PropertyConfigurationAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Null when the property lacks the marker; only its own declaration counts, not a base
            // property's.
            return (PropertyConfigurationAttribute)propertyInfo.GetCustomAttributes(typeof(PropertyConfigurationAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string DisplayName { get; private set; }

        public bool AllowedInDocumentation { get; private set; }

        public bool AllowedInQueries { get; private set; }

        /// <summary>
        /// Kept independent of AllowedInQueries; the constructor does not tie the two together.
        /// </summary>
        public bool IsWriteableInQueries { get; private set; }
    }
}
