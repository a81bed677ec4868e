/*
 * Attaches a non-empty type string to a property and reads it back by reflection; the constructor
 * throws on null or empty text, so a built marker always carries a value in Type.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class ByteArrayFormatAttribute : Attribute
    {
        public ByteArrayFormatAttribute(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException(nameof(type));
            }
            Type = type;
        }

        public static ByteArrayFormatAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Only the property's own declaration is searched; since one instance is allowed,
            // FirstOrDefault yields it or null.
            return (ByteArrayFormatAttribute)propertyInfo.GetCustomAttributes(typeof(ByteArrayFormatAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public string Type { get; private set; }
    }
}
