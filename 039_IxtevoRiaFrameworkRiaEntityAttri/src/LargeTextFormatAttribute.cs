/*
 * Attaches a non-empty format string for large text to a property and reads it back through
 * reflection; the constructor refuses null or empty text with an ArgumentException.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class LargeTextFormatAttribute : Attribute
    {
        public LargeTextFormatAttribute(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException(nameof(format));
            }
            Format = format;
        }

        public static LargeTextFormatAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Yields null when the property has no marker; markers on a base property that this
            // one overrides are not seen.
            return (LargeTextFormatAttribute)propertyInfo.GetCustomAttributes(typeof(LargeTextFormatAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string Format { get; private set; }
    }
}
