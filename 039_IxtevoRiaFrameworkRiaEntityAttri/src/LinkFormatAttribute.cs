/*
 * Attaches a non-empty link format string to a property and reads it back through reflection; the
 * constructor throws ArgumentException on null or empty text.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class LinkFormatAttribute : Attribute
    {
        public LinkFormatAttribute(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException(nameof(format));
            }
            Format = format;
        }

        public static LinkFormatAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Null means the property is unmarked; only the property's own declaration is
            // searched, never an overridden base one.
            return (LinkFormatAttribute)propertyInfo.GetCustomAttributes(typeof(LinkFormatAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string Format { get; private set; }
    }
}
