using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Multi value converter to determine the color of a replaced resource's workingtime.
    /// </summary>
    /// <remarks>Arguments: [EffectiveWorkingTime, ReplacingWorkingtime]</remarks>
    public class ReplacedResourceWorkingTimeToColor : FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// Converts the given multi value bindings from source to target to calculate the color for the spread in chart.
        /// </summary>
        /// <param name="values">Value which represents the bindings to be converted, order: [EffectiveWorkingTime, ReplacingWorkingtime]</param>
        /// <param name="targetType">Target type of the values to be converted</param>
        /// <param name="parameter">Optional parameter</param>
        /// <param name="culture">Current culture</param>
        /// <returns>The color of type <see cref="SolidColorBrush"/></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If length is not 2 or one value is no long return
            if (values.GetLength(dimension: 0) != 2 || !(values[0] is long) || !(values[1] is long))
                return null;

            // Both values must be boxed longs. An int or a null makes the result null, and the
            // element gets no brush.
            var effectiveWorkingTime = (long)values[0];
            var replacingWorkingTime = (long)values[1];

            // Effective working time greater than the replacing time means less working time was
            // replaced, which shows the less-replaced brush.
            if (effectiveWorkingTime > replacingWorkingTime)
                return LessWorkingTimeReplacedColorBrush;
            else if (effectiveWorkingTime < replacingWorkingTime)
                return MoreWorkingTimeReplacedColorBrush;
            return EqualWorkingTimeReplacedColorBrush;
        }

        /// <summary>
        /// Not implemeted, only allowd OneWay.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton impelmentaion.
        /// </summary>
        public static ReplacedResourceWorkingTimeToColor Instance = new ReplacedResourceWorkingTimeToColor();

        /// <summary>
        /// Identifies the <see cref="LessWorkingTimeReplacedColorBrushProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LessWorkingTimeReplacedColorBrushProperty = DependencyProperty.Register(nameof(LessWorkingTimeReplacedColorBrush), typeof(SolidColorBrush), typeof(ReplacedResourceWorkingTimeToColor), new PropertyMetadata(defaultValue: new SolidColorBrush(Colors.OrangeRed)));

        /// <summary>
        /// Identifies the <see cref="MoreWorkingTimeReplacedColorBrushProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MoreWorkingTimeReplacedColorBrushProperty = DependencyProperty.Register(nameof(MoreWorkingTimeReplacedColorBrush), typeof(SolidColorBrush), typeof(ReplacedResourceWorkingTimeToColor), new PropertyMetadata(defaultValue: new SolidColorBrush(Colors.Yellow)));

        /// <summary>
        /// Identifies the <see cref="EqualWorkingTimeReplacedColorBrushProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EqualWorkingTimeReplacedColorBrushProperty = DependencyProperty.Register(nameof(EqualWorkingTimeReplacedColorBrush), typeof(SolidColorBrush), typeof(ReplacedResourceWorkingTimeToColor), new PropertyMetadata(defaultValue: new SolidColorBrush(Colors.GreenYellow)));

        /// <summary>
        /// Gets and sets the color for the less working time replaced color brush.
        /// </summary>
        public SolidColorBrush LessWorkingTimeReplacedColorBrush
        {
            // The properties are typed as SolidColorBrush, so a gradient or other brush cannot be
            // assigned.
            get { return (SolidColorBrush)GetValue(LessWorkingTimeReplacedColorBrushProperty); }
            set { SetValue(LessWorkingTimeReplacedColorBrushProperty, value); }
        }

        /// <summary>
        /// Gets and sets the color for the more working time replaced color brush.
        /// </summary>
        public SolidColorBrush MoreWorkingTimeReplacedColorBrush
        {
            get { return (SolidColorBrush)GetValue(MoreWorkingTimeReplacedColorBrushProperty); }
            set { SetValue(MoreWorkingTimeReplacedColorBrushProperty, value); }
        }

        /// <summary>
        /// Gets and sets the color for the equal working time replaced color brush.
        /// </summary>
        public SolidColorBrush EqualWorkingTimeReplacedColorBrush
        {
            get { return (SolidColorBrush)GetValue(EqualWorkingTimeReplacedColorBrushProperty); }
            set { SetValue(EqualWorkingTimeReplacedColorBrushProperty, value); }
        }
    }
}
