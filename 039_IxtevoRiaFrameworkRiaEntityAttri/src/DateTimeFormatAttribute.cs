/*
 * Attaches a non-empty date and time format string to a property and reads it back by reflection;
 * null or empty text makes the constructor throw.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class DateTimeFormatAttribute : Attribute
    {
        public DateTimeFormatAttribute(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException(nameof(format));
            }
            Format = format;
        }

        public static DateTimeFormatAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Returns null for an unmarked property; inherit: false skips markers on an overridden
            // base declaration, so each override must carry its own.
            return (DateTimeFormatAttribute)propertyInfo.GetCustomAttributes(typeof(DateTimeFormatAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string Format { get; private set; }
    }
}
