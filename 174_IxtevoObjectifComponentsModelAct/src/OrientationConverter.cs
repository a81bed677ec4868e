/*
 * A one-way binding converter that maps a flag to the name of a size property. A nonzero Int64
 * gives "Width" and anything else gives "Height".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml
{
    public class OrientationConverter : IValueConverter
    {
        public static OrientationConverter Instance = new OrientationConverter();

        #region IValueConverter Members

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Only a boxed Int64 takes this branch, so a nonzero Int32 still gives "Height". For
            // example, 1L gives "Width" and 0L gives "Height".
            if( value is Int64 )
            {
                if( (Int64)value != 0 )
                    return "Width";
                else
                    return "Height";
            }
            else
                return "Height";
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Conversion back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
        #endregion
    }
}
