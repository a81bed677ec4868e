/*
 * Turns a ValueStreamProjectBudgetStatus into localized tooltip text by calling
 * LocalizationManager.LocalizeEnumValue with the enum type name and a value name. Any input that
 * is not a status returns Binding.DoNothing, so the tooltip keeps its current value.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using CoreViewDatas.Enumerations;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using UserInterfaceComponent.UiLocalization;

    /// <summary>
    /// Converts the value stream project budget state to a tooltip message.
    /// </summary>
    public class ValueStreamBudgetStateToToolTipConverter : IValueConverter
    {
        public static readonly ValueStreamBudgetStateToToolTipConverter Instance =
            new ValueStreamBudgetStateToToolTipConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is ValueStreamProjectBudgetStatus))
            {
                return Binding.DoNothing;
            }

            switch ((ValueStreamProjectBudgetStatus)value)
            {
                case ValueStreamProjectBudgetStatus.New:
                    return LocalizationManager.Instance.LocalizeEnumValue(nameof(ValueStreamProjectBudgetStatus), "New");
                case ValueStreamProjectBudgetStatus.ToDelete:
                    return LocalizationManager.Instance.LocalizeEnumValue(nameof(ValueStreamProjectBudgetStatus), "ToDelete");
                case ValueStreamProjectBudgetStatus.ToReplace:
                    return LocalizationManager.Instance.LocalizeEnumValue(nameof(ValueStreamProjectBudgetStatus), "ToReplace");
                case ValueStreamProjectBudgetStatus.AlreadyAssigned:
                    return LocalizationManager.Instance.LocalizeEnumValue(nameof(ValueStreamProjectBudgetStatus), "AlreadyAssigned");
                // AlreadyAssignedProject asks for the "AlreadyAssigned" text, so both statuses
                // show the same message.
                case ValueStreamProjectBudgetStatus.AlreadyAssignedProject:
                    return LocalizationManager.Instance.LocalizeEnumValue(nameof(ValueStreamProjectBudgetStatus), "AlreadyAssigned");
                // NotAssigned produces no text at all.
                case ValueStreamProjectBudgetStatus.NotAssigned:
                    return null;
                // Any status not listed above, including any value added to the enum later, gets
                // the "Unchanged" text.
                default:
                    return LocalizationManager.Instance.LocalizeEnumValue(nameof(ValueStreamProjectBudgetStatus), "Unchanged");
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
