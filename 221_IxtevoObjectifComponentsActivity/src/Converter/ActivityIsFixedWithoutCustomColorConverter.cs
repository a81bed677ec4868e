using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// A converter whose ConvertValue function is called when the time tasks are initially created or when the Property of the selected value is changed. 
    /// If the time task is not scheduled to its preferred start date, and has no selected resource, and not a custom defined color,
    /// return true and highlight the border of the time task, to indicate that it is fixed.
    /// </summary>
    public class ActivityIsFixedWithoutCustomColorConverter : IMultiValueConverter
    {
        public static readonly ActivityIsFixedWithoutCustomColorConverter Instance = new ActivityIsFixedWithoutCustomColorConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The expected values are the scheduling kind, two values that must both be null, and
            // the editable flag.
            if (values.Length != 4)
            {
                return Binding.DoNothing;
            }
            if (!(values[0] is ActivitySchedulingKind))
            {
                return Binding.DoNothing;
            }
            var activitySchedulingKind = (ActivitySchedulingKind)values[0];

            var isEditable = values[3];
            bool editableResult;
            if (isEditable is bool)
            {
                editableResult = (bool)isEditable;
            }
            else
            {
                return Binding.DoNothing;
            }

            // True only for a non-Preferred scheduling kind with both middle values null and
            // editable set to false.
            return (activitySchedulingKind != ActivitySchedulingKind.Preferred
                && values[1] == null
                && values[2] == null
                && editableResult == false);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
