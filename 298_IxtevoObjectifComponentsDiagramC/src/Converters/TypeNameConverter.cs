using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// The name of a value's own type (a toolbox's handler: AddNoteNodeStateMachine, not its namespace).
    /// </summary>
    public class TypeNameConverter : IValueConverter
    {
        public static readonly TypeNameConverter Instance = new TypeNameConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
