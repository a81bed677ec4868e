using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Compares the value by its text with the parameter, e.g. "!=Left" or "==Left" (a parameter
    /// without an operator tests equality). Used as a markup extension.
    /// </summary>
    public class ComparisonConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var comparison = parameter as string ?? string.Empty;
            var notEqual = comparison.StartsWith("!=");
            var operand = notEqual || comparison.StartsWith("==") ? comparison.Substring(2) : comparison;
            return string.Equals(System.Convert.ToString(value, culture), operand) != notEqual;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
