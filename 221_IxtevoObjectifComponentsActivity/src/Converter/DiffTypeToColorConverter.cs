/*
 * Turns a DateDifferenceKind into one of the converter's brush properties, so a view can colour a
 * date by whether it moved earlier, later or not at all. The brushes are dependency properties
 * that can be set in XAML on an instance declared as a resource. The static Instance keeps the
 * Magenta defaults unless code sets them. Conversion runs one way only.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using ActivityViewDatas.Constants;

    public class DiffTypeToColorConverter : FrameworkElement, IValueConverter
    {
        /// <summary>
        /// Created when the type is first used; as a FrameworkElement it is a DependencyObject,
        /// tied to the thread that creates it.
        /// </summary>
        public static DiffTypeToColorConverter Instance = new DiffTypeToColorConverter();

        /// <summary>
        /// Every registered default is Magenta, so an unset brush renders Magenta; the default is
        /// one shared brush per property.
        /// </summary>
        public static readonly DependencyProperty DefaultBrushProperty =
            DependencyProperty.Register("DefaultBrush",
                                        typeof(Brush),
                                        typeof(DiffTypeToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush DefaultBrush
        {
            get { return (Brush)GetValue(DefaultBrushProperty); }
            set { SetValue(DefaultBrushProperty, value); }
        }

        public static readonly DependencyProperty SoonerBrushProperty =
            DependencyProperty.Register("SoonerBrush",
                                        typeof(Brush),
                                        typeof(DiffTypeToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush SoonerBrush
        {
            get { return (Brush)GetValue(SoonerBrushProperty); }
            set { SetValue(SoonerBrushProperty, value); }
        }

        public static readonly DependencyProperty LaterBrushProperty =
            DependencyProperty.Register("LaterBrush",
                                        typeof(Brush),
                                        typeof(DiffTypeToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush LaterBrush
        {
            get { return (Brush)GetValue(LaterBrushProperty); }
            set { SetValue(LaterBrushProperty, value); }
        }

        public static readonly DependencyProperty ChangedBrushProperty =
            DependencyProperty.Register("ChangedBrush",
                                        typeof(Brush),
                                        typeof(DiffTypeToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush ChangedBrush
        {
            get { return (Brush)GetValue(ChangedBrushProperty); }
            set { SetValue(ChangedBrushProperty, value); }
        }

        /// <summary>
        /// Unboxes only a DateDifferenceKind; null or any other type returns null, which leaves the
        /// target with no brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateDifferenceKind difference)) return null;

            switch (difference)
            {
                case DateDifferenceKind.None:
                    return DefaultBrush;

                // Earlier maps to the property named Sooner; the enum names and the property names
                // differ, so keep the two in step when adding kinds.
                case DateDifferenceKind.Earlier:
                    return SoonerBrush;

                case DateDifferenceKind.Later:
                    return LaterBrush;

                // Any other kind falls back to DefaultBrush, the same as None.
                default:
                    return DefaultBrush;
            }
        }

        /// <summary>
        /// Throws, so the converter serves only one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
