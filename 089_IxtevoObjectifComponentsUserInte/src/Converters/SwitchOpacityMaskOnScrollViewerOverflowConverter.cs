/*
 * Picks one of three opacity mask brushes for a horizontally scrolling view, depending on how far
 * it is scrolled. The class derives from FrameworkElement so the three brushes are dependency
 * properties that can be set or bound in XAML. The static Instance starts with all three brushes
 * null. The multi-binding supplies viewport size, extent and offset, and the offset is compared
 * with a fixed margin of 7 at each end.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class SwitchOpacityMaskOnScrollviewerOverflowConverter : FrameworkElement, IMultiValueConverter
    {
        public static readonly DependencyProperty LeftOverflowOpacityMaskProperty = DependencyProperty.Register("LeftOverflowOpacityMask",
                                                                                                                typeof(Brush),
                                                                                                                typeof(SwitchOpacityMaskOnScrollviewerOverflowConverter),
                                                                                                                new PropertyMetadata(null));

        public static readonly DependencyProperty RightOverflowOpacityMaskProperty = DependencyProperty.Register("RightOverflowOpacityMask",
                                                                                                                 typeof(Brush),
                                                                                                                 typeof(SwitchOpacityMaskOnScrollviewerOverflowConverter),
                                                                                                                 new PropertyMetadata(null));

        public static readonly DependencyProperty LeftAndRightOverflowOpactiyMaskProperty =
            DependencyProperty.Register("LeftAndRightOverflowOpactiyMask", typeof(Brush), typeof(SwitchOpacityMaskOnScrollviewerOverflowConverter), new PropertyMetadata(null));

        public static SwitchOpacityMaskOnScrollviewerOverflowConverter Instance = new SwitchOpacityMaskOnScrollviewerOverflowConverter();

        public Brush LeftOverflowOpacityMask
        {
            get { return (Brush)GetValue(LeftOverflowOpacityMaskProperty); }
            set { SetValue(LeftOverflowOpacityMaskProperty, value); }
        }

        public Brush RightOverflowOpacityMask
        {
            get { return (Brush)GetValue(RightOverflowOpacityMaskProperty); }
            set { SetValue(RightOverflowOpacityMaskProperty, value); }
        }

        public Brush LeftAndRightOverflowOpactiyMask
        {
            get { return (Brush)GetValue(LeftAndRightOverflowOpactiyMaskProperty); }
            set { SetValue(LeftAndRightOverflowOpactiyMaskProperty, value); }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This is the fallback result, a new SolidColorBrush with its default color. It is
            // returned only in boundary cases the comparisons below leave out, such as an offset
            // of exactly 7 when the threshold is above 7, or an offset exactly equal to the
            // threshold.
            var solidBrush = new SolidColorBrush();

            //values (0 -> ViewportSize, 1 -> Extend, 2 -> Offset)
            var hKrit = Math.Abs((double)values[0] - (double)values[1] + 7d);
            // Each value is unboxed as double, so each binding must deliver a double. The
            // threshold is |viewport - extent + 7|. Example: viewport 200 and extent 500 give |200
            // - 500 + 7| = 293. An offset of 0 then picks the right mask, 150 picks the both-sides
            // mask, and 295, within 7 of the maximum offset of 300, picks the left mask.
            var distB = (double)values[2];

            // Offsets under 7 count as the start of the scroll range and get the right-side mask.
            if (distB < 7d)
            {
                return RightOverflowOpacityMask;
            }

            if (distB > 7 && distB < hKrit)
            {
                return LeftAndRightOverflowOpactiyMask;
            }

            // Offsets past the threshold count as the end of the range and get the left-side mask.
            if (distB > hKrit)
            {
                return LeftOverflowOpacityMask;
            }

            return solidBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
