/*
 * Maps LabelTextAlignmentKind to HorizontalAlignment and back, one to one for Left, Center and
 * Right. Input of the wrong type in either direction leaves the other side unchanged through
 * Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class LabelTextAlignmentKindConverter : IValueConverter
    {
        public static LabelTextAlignmentKindConverter Instance = new LabelTextAlignmentKindConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or a value of another type ends here, so the binding keeps its current target
            // value.
            if (value is LabelTextAlignmentKind == false)
                return Binding.DoNothing;

            switch ((LabelTextAlignmentKind)value)
            {
                case LabelTextAlignmentKind.Left:
                    return HorizontalAlignment.Left;
                case LabelTextAlignmentKind.Center:
                    return HorizontalAlignment.Center;
                case LabelTextAlignmentKind.Right:
                    return HorizontalAlignment.Right;
                default:
                    // An enum value outside Left, Center and Right throws rather than being mapped
                    // to a default alignment.
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is HorizontalAlignment == false)
                return Binding.DoNothing;

            switch ((HorizontalAlignment)value)
            {
                case HorizontalAlignment.Left:
                    return LabelTextAlignmentKind.Left;
                case HorizontalAlignment.Center:
                    return LabelTextAlignmentKind.Center;
                case HorizontalAlignment.Right:
                    return LabelTextAlignmentKind.Right;
                default:
                    // HorizontalAlignment.Stretch has no LabelTextAlignmentKind counterpart. It
                    // therefore leaves the source unchanged, whereas Convert throws on an unknown
                    // value.
                    return Binding.DoNothing;
            }
        }

        #endregion
    }
}
