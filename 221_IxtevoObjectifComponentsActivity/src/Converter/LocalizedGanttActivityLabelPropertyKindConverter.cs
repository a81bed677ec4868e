/*
 * Shows a GanttActivityLabelPropertyKind as localized text. It asks the LocalizationManager for a
 * key built from the enum type and member, and falls back to the raw enum value when no
 * translation comes back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converter from GanttActivityLabelPropertyKind to string which is localized.
    /// </summary>
    public class LocalizedGanttActivityLabelPropertyKindConverter : IValueConverter
    {
        public static LocalizedGanttActivityLabelPropertyKindConverter Instance = new LocalizedGanttActivityLabelPropertyKindConverter();

        public LocalizedGanttActivityLabelPropertyKindConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not this enum leave the target unchanged.
            if (!(value is GanttActivityLabelPropertyKind))
            {
                return Binding.DoNothing;
            }

            var activityLabelPropertyKind = (GanttActivityLabelPropertyKind)value;
            // The key is the enum's full type name, a plus sign, and the member name.
            var localizedString = LocalizationManager.Instance.LocalizeString(
                    $"{activityLabelPropertyKind.GetType().FullName}+{activityLabelPropertyKind}", true, false, false);
            // An empty result, or one starting with "@", is treated as untranslated, so the enum
            // value itself is returned and the binding shows its name.
            if (string.IsNullOrEmpty(localizedString) || localizedString.StartsWith("@"))
            {
                return value;
            }

            return localizedString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
