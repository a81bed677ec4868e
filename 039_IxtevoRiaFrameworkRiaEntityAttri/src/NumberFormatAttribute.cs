/*
 * Attaches a non-empty number format string to a property and reads it back by reflection; null or
 * empty text is refused at construction.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class NumberFormatAttribute : Attribute
    {
        public NumberFormatAttribute(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException(nameof(format));
            }
            Format = format;
        }

        public static NumberFormatAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // With AllowMultiple false there is at most one match, so FirstOrDefault gives it or
            // null when the property is unmarked.
            return (NumberFormatAttribute)propertyInfo.GetCustomAttributes(typeof(NumberFormatAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string Format { get; private set; }
    }
}
