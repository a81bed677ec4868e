/*
 * Marks a property with whether its time values are local or UTC, read back by reflection from the
 * property's own declaration.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    /// <summary>
    /// Local is 0, so default(TimeFormatKind) means Local.
    /// </summary>
    public enum TimeFormatKind
    {
        Local,
        UTC
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class TimeFormatAttribute : Attribute
    {
        public TimeFormatAttribute(TimeFormatKind timeFormatKind)
        {
            TimeFormatKind = timeFormatKind;
        }

        public static TimeFormatAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            // Null, not Local, when the property is unmarked, so callers can tell an absent marker
            // from Local.
            return (TimeFormatAttribute)propertyInfo.GetCustomAttributes(typeof(TimeFormatAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public TimeFormatKind TimeFormatKind { get; private set; }
    }
}
