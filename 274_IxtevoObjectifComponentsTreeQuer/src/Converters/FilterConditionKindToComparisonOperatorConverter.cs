/*
 * Maps single GridColumnFilterConditionKind values to single ComparisonOperator values and back,
 * for two-way bindings between the view data's filter kind and the grid's operator. Each of the
 * eight kinds pairs with exactly one operator, so converting either way and back returns the
 * original value. Any value outside those eight, or of the wrong type, yields Binding.DoNothing,
 * so the target keeps its current value. A shared static Instance avoids creating new converters.
 */
using System;
using System.Globalization;
using Infragistics.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums;
using Binding = System.Windows.Data.Binding;
using IValueConverter = System.Windows.Data.IValueConverter;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class FilterConditionKindToComparisonOperatorConverter : IValueConverter
    {
        public static FilterConditionKindToComparisonOperatorConverter Instance
            = new FilterConditionKindToComparisonOperatorConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is GridColumnFilterConditionKind filterConditionKind))
                return Binding.DoNothing;

            // For example, GreaterEqual becomes GreaterThanOrEqualTo, and ConvertBack turns
            // GreaterThanOrEqualTo back into GreaterEqual.
            switch (filterConditionKind)
            {
                case GridColumnFilterConditionKind.Equal:
                    return ComparisonOperator.Equals;
                case GridColumnFilterConditionKind.NotEqual:
                    return ComparisonOperator.NotEquals;
                case GridColumnFilterConditionKind.Greater:
                    return ComparisonOperator.GreaterThan;
                case GridColumnFilterConditionKind.GreaterEqual:
                    return ComparisonOperator.GreaterThanOrEqualTo;
                case GridColumnFilterConditionKind.Less:
                    return ComparisonOperator.LessThan;
                case GridColumnFilterConditionKind.LessEqual:
                    return ComparisonOperator.LessThanOrEqualTo;
                case GridColumnFilterConditionKind.Contains:
                    return ComparisonOperator.Contains;
                case GridColumnFilterConditionKind.DoesNotContain:
                    return ComparisonOperator.DoesNotContain;
                default:
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse mapping. Operators not listed below, and non-operator values, leave the
            // source unchanged.
            if (!(value is ComparisonOperator comparisonOperator))
                return Binding.DoNothing;

            switch (comparisonOperator)
            {
                case ComparisonOperator.Equals:
                    return GridColumnFilterConditionKind.Equal;
                case ComparisonOperator.NotEquals:
                    return GridColumnFilterConditionKind.NotEqual;
                case ComparisonOperator.GreaterThan:
                    return GridColumnFilterConditionKind.Greater;
                case ComparisonOperator.GreaterThanOrEqualTo:
                    return GridColumnFilterConditionKind.GreaterEqual;
                case ComparisonOperator.LessThan:
                    return GridColumnFilterConditionKind.Less;
                case ComparisonOperator.LessThanOrEqualTo:
                    return GridColumnFilterConditionKind.LessEqual;
                case ComparisonOperator.Contains:
                    return GridColumnFilterConditionKind.Contains;
                case ComparisonOperator.DoesNotContain:
                    return GridColumnFilterConditionKind.DoesNotContain;
                default:
                    return Binding.DoNothing;
            }
        }
    }
}
