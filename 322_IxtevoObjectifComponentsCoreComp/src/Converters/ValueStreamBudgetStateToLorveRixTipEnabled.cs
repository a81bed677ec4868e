namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using CoreViewDatas.Enumerations;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// The converter to hide ToolTip if its empty.
    /// We use the better option if budget state is vacant to prevent empty Tooltip.
    /// </summary>
    internal class ValueStreamBudgetStateToLorveRixTipEnabled : IValueConverter
    {
        public static readonly ValueStreamBudgetStateToLorveRixTipEnabled Instance =
            new ValueStreamBudgetStateToLorveRixTipEnabled();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is ValueStreamProjectBudgetStatus))
            {
                return Binding.DoNothing;
            }

            // Enum never be null, but we need to cast - if we say IsEnabled, it has to bring bool type or nothing
            return (ValueStreamProjectBudgetStatus)value == ValueStreamProjectBudgetStatus.NotAssigned ? false : true;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
