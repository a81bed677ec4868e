/*
 * Converts an AccessRight value to its access keyword text for bindings, in one direction only.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Windows.Data;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class AccessRightToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws when value is null or cannot be unboxed as AccessRight.
            AccessRight accessRight = (AccessRight)value;
            switch (accessRight) {
                case AccessRight.ACCESS_DEFAULT: return "default";
                case AccessRight.ACCESS_INTERNAL: return "internal";
                case AccessRight.ACCESS_PRIVATE: return "private";
                case AccessRight.ACCESS_PROTECTED: return "protected";
                case AccessRight.ACCESS_PROTECTED_INTERNAL: return "protected internal";
                case AccessRight.ACCESS_PUBLIC: return "public";
                case AccessRight.ACCESS_UNDEFINED: return "undefined";
            }
            // A value matching none of the listed members is returned unchanged rather than as
            // text.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A binding that writes back through this converter throws here.
            throw new NotImplementedException();
        }
    }
}
