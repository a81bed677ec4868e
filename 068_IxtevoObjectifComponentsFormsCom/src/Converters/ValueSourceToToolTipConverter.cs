/*
 * Builds the tooltip text for a designer property's value-source control from four inputs. They
 * are a ValueSourceKind flag set and three booleans saying whether a binding, a localization and a
 * condition exist. The texts come from LocalizationManager by resource key. If a binding exists
 * and the kind allows more than one of the three sources, the "select binding" text wins.
 * Otherwise the first allowed source in the order Property, Localization, Condition chooses
 * between its "reset" and its "select" text, and a kind with none of the three flags gives an
 * empty string.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class ValueSourceToToolTipConverter : IMultiValueConverter
    {
        public static readonly ValueSourceToToolTipConverter Instance = new ValueSourceToToolTipConverter();

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() != 4)
            {
                return Binding.DoNothing;
            }

            // Each input is type-checked on its own. An unexpected type in any of them leaves the
            // tooltip unchanged.
            if (values[0] is ValueSourceKind == false)
                return Binding.DoNothing;
            ValueSourceKind sourceKind = (ValueSourceKind)values[0];

            if (values[1] is bool == false)
                return Binding.DoNothing;
            bool hasBinding = (bool)values[1];

            if (values[2] is bool == false)
                return Binding.DoNothing;
            bool hasLocalization = (bool)values[2];

            if (values[3] is bool == false)
                return Binding.DoNothing;
            bool hasCondition = (bool)values[3];

            // Special case if a binding exists and more than one option is supported.
            if (hasBinding && GetBindingFlagCount(sourceKind) > 1)
            {
                // Example: kind Property|Localization with hasBinding true counts 2 flags, so this
                // text is returned even though the Property branch below would have offered a
                // reset.
                return LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_SelectBinding", true, false, false);
            }

            // Otherwise the first supported option among binding, localization and condition is shown.
            if (sourceKind.HasFlag(ValueSourceKind.Property))
            {
                // Once the Property flag is set, only hasBinding matters here. The localization
                // and condition flags are not looked at.
                return hasBinding ? LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_ResetBinding", true, false, false)
                    : LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_SelectProperty", true, false, false);
            }
            if (sourceKind.HasFlag(ValueSourceKind.Localization))
            {
                // Example: kind Localization|Condition with hasLocalization true skips the
                // Property branch and returns the reset text here. The same resource key is used
                // for all three resets.
                return hasLocalization ? LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_ResetBinding", true, false, false)
                    : LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_SelectLocalization", true, false, false);
            }
            if (sourceKind.HasFlag(ValueSourceKind.Condition))
            {
                return hasCondition ? LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_ResetBinding", true, false, false)
                    : LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_Tooltip_SelectCondition", true, false, false);
            }
            return String.Empty;
        }

        /// <summary>
        /// Counts how many of Property, Localization and Condition are set, from 0 to 3. Any other
        /// bits in the value are not counted.
        /// </summary>
        private static int GetBindingFlagCount(ValueSourceKind valueSource)
        {
            int result = 0;
            if (valueSource.HasFlag(ValueSourceKind.Property))
            {
                result++;
            }
            if (valueSource.HasFlag(ValueSourceKind.Localization))
            {
                result++;
            }
            if (valueSource.HasFlag(ValueSourceKind.Condition))
            {
                result++;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
