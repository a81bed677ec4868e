/*
 * Supplies a brush to a one-way binding: Convert ignores the bound value, target type, parameter
 * and culture and returns whatever DefaultBrush currently holds. Deriving from FrameworkElement
 * makes the converter a DependencyObject, so its three brushes can be set or bound where it is
 * declared in XAML.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    public class DiffStateToColorConverter : FrameworkElement, IValueConverter
    {
        /// <summary>
        /// Each brush property defaults to Magenta when it is not set, and the metadata default is
        /// one brush per property, shared by every instance that leaves it unset.
        /// </summary>
        public static readonly DependencyProperty DefaultBrushProperty =
            DependencyProperty.Register("DefaultBrush",
                                        typeof(Brush),
                                        typeof(DiffStateToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush DefaultBrush
        {
            get { return (Brush)GetValue(DefaultBrushProperty); }
            set { SetValue(DefaultBrushProperty, value); }
        }

        public static readonly DependencyProperty SoonerBrushProperty =
            DependencyProperty.Register("SoonerBrush",
                                        typeof(Brush),
                                        typeof(DiffStateToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush SoonerBrush
        {
            get { return (Brush)GetValue(SoonerBrushProperty); }
            set { SetValue(SoonerBrushProperty, value); }
        }

        public static readonly DependencyProperty LaterBrushProperty =
            DependencyProperty.Register("LaterBrush",
                                        typeof(Brush),
                                        typeof(DiffStateToColorConverter),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush LaterBrush
        {
            get { return (Brush)GetValue(LaterBrushProperty); }
            set { SetValue(LaterBrushProperty, value); }
        }

        /// <summary>
        /// A new DefaultBrush only shows up on the next conversion, because changing a converter
        /// property does not make the binding run Convert again.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DefaultBrush;
        }

        /// <summary>
        /// Throws, so bindings that use this converter must be OneWay or OneTime.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
