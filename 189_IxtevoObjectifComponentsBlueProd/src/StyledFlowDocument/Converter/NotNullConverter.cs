/*
 * Binding converter that reports whether the bound value is present, yielding a boxed true for any
 * non-null value and false for null.
 */
using System.Windows;
using System.Windows.Data;
using Size = System.Windows.Size;
using System.Windows.Controls;
using System.Security.Cryptography;
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument.Converter
{
    public class NotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: writing back always produces null.
            return null;
        }
    }
}
