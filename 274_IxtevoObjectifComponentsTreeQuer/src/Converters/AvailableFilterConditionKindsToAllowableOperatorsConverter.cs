/*
 * Turns a sequence of GridColumnFilterConditionKind values into one ComparisonOperatorFlags value
 * that lists the comparison operators a filter may offer. Only the eight kinds named in the switch
 * add a flag. A static Instance is provided for reuse, and the conversion is one-way because
 * ConvertBack throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums;
using Binding = System.Windows.Data.Binding;
using IValueConverter = System.Windows.Data.IValueConverter;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class AvailableFilterConditionKindsToAllowableOperatorsConverter : IValueConverter
    {
        public static AvailableFilterConditionKindsToAllowableOperatorsConverter Instance
            = new AvailableFilterConditionKindsToAllowableOperatorsConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the binding target unchanged when the value is not a
            // sequence of kinds, including when it is null.
            if (!(value is IEnumerable<GridColumnFilterConditionKind> availableKinds))
                return Binding.DoNothing;

            // An empty sequence, or one containing only unlisted kinds, yields None.
            var allowableOperatorFlags = ComparisonOperatorFlags.None;

            // Flags are OR-ed together, so duplicates do not matter. For example, [Equal,
            // Contains, Equal] gives Equals | Contains.
            foreach (var kind in availableKinds)
            {
                // Kinds without a case here fall through the switch silently and contribute no
                // flag.
                switch (kind)
                {
                    case GridColumnFilterConditionKind.Equal:
                        allowableOperatorFlags |= ComparisonOperatorFlags.Equals;
                        break;
                    case GridColumnFilterConditionKind.NotEqual:
                        allowableOperatorFlags |= ComparisonOperatorFlags.NotEquals;
                        break;
                    case GridColumnFilterConditionKind.Greater:
                        allowableOperatorFlags |= ComparisonOperatorFlags.GreaterThan;
                        break;
                    case GridColumnFilterConditionKind.GreaterEqual:
                        allowableOperatorFlags |= ComparisonOperatorFlags.GreaterThanOrEqualsTo;
                        break;
                    case GridColumnFilterConditionKind.Less:
                        allowableOperatorFlags |= ComparisonOperatorFlags.LessThan;
                        break;
                    case GridColumnFilterConditionKind.LessEqual:
                        allowableOperatorFlags |= ComparisonOperatorFlags.LessThanOrEqualsTo;
                        break;
                    case GridColumnFilterConditionKind.Contains:
                        allowableOperatorFlags |= ComparisonOperatorFlags.Contains;
                        break;
                    case GridColumnFilterConditionKind.DoesNotContain:
                        allowableOperatorFlags |= ComparisonOperatorFlags.DoesNotContain;
                        break;
                }
            }

            return allowableOperatorFlags;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
