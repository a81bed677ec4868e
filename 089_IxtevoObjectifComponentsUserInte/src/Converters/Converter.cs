/*
 * Value converters for WPF bindings that turn view-model data into collection views, brushes, time
 * amounts and date strings. The collection-view converter finds a second converter by type name
 * through reflection once, hands every call to it, and wraps what it returns in the default
 * collection view. The two brush converters pick a brush in a fixed order of checks and can read a
 * colour from an integer with the alpha, red, green and blue bytes packed into it. The tick
 * converter keeps the unit seen by its last Convert in an instance field, and ConvertBack reads
 * that field, so a round trip needs a Convert first on the same instance.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Usable in both single and multi bindings. Any source that is not an ObservableCompositeList
    /// yields DependencyProperty.UnsetValue, which makes the binding use its fallback value.
    /// </summary>
    public class SubElementsToListCollectionViewConverter: IValueConverter, IMultiValueConverter
    {
        public static readonly SubElementsToListCollectionViewConverter Instance = new SubElementsToListCollectionViewConverter();
        
        /// <summary>
        /// Holds the one instance of the reflected converter that both Convert methods cast and
        /// call. It stays null when no loaded assembly defines the type.
        /// </summary>
        private static readonly object ObservableCompositeListSortApplicationConverter; 

        /// <summary>
        /// Runs once, before Instance is first touched, so the lookup happens only once. An
        /// assembly that loads later is never searched.
        /// </summary>
        static SubElementsToListCollectionViewConverter()
        {
            var converterType = GetConverterType();
            if (converterType == null)
            {
                return;
            }
            ObservableCompositeListSortApplicationConverter = Activator.CreateInstance(converterType);
        }

        /// <summary>
        /// Type.GetType with a name that has no assembly part searches only the calling assembly
        /// and mscorlib, so the loop then scans every loaded assembly and returns the first match
        /// in the order GetAssemblies lists them.
        /// </summary>
        private static Type GetConverterType()
        {
            var type = Type.GetType("Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters.ObservableCompositeListSortApplicationConverter");
            if (type != null)
            {
                return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType("Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters.ObservableCompositeListSortApplicationConverter");
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Only values[0] is type-checked, but the whole array is passed on. GetDefaultView returns
        /// the one shared default view for the collection it gets, so sorting or filtering that
        /// view shows in every binding to the same collection.
        /// </summary>
        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is CoreComponent.CoreViewServices.ObservableCompositeList))
            {
                return DependencyProperty.UnsetValue;
            }

            return System.Windows.Data.CollectionViewSource.GetDefaultView(((IMultiValueConverter)ObservableCompositeListSortApplicationConverter).Convert(values, targetType, parameter, culture));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            if (!(value is CoreComponent.CoreViewServices.ObservableCompositeList))
            {
                return DependencyProperty.UnsetValue;
            }

            return System.Windows.Data.CollectionViewSource.GetDefaultView(((IValueConverter)ObservableCompositeListSortApplicationConverter).Convert(value, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Checks run in a fixed order: the second value, then the first, then the optional packed
    /// colour, then the normal brush. Only the first check that matches decides the brush.
    /// </summary>
    public class XamTreeGridTextForegroundBrushConverter : IMultiValueConverter
    {
        // define a default instance of the base converter that can be easily be used in xaml
        public static readonly XamTreeGridTextForegroundBrushConverter Instance = new XamTreeGridTextForegroundBrushConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // DoNothing leaves the target property at its current value instead of setting it.
            if (values.Length != 2 && values.Length != 3)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // The "as bool?" test yields null for anything that is not a boxed bool, such as
            // UnsetValue, and the checks below then skip that flag.
            var isImportant = values[0] as bool?;
            var isDisabled = values[1] as bool?;
            long? foreground = null;
            if (values.Length == 3)
            {
                // Only a boxed long is read here, so an int colour value is ignored.
                foreground = values[2] as long?;
            }

            // A second value of false selects the disabled brush. TryFindResource returns null
            // when no resource has that key.
            if (isDisabled.HasValue && !isDisabled.Value)
            {
                return Application.Current.TryFindResource(Brushes.TextDisabledForegroundBrush);
            }

            if (isImportant.HasValue && isImportant.Value)
            {
                return Application.Current.TryFindResource( Brushes.TextActiveForegroundBrush);
            }

            if (foreground.HasValue)
            {
                // convert first try a param as a color
                var bytes = BitConverter.GetBytes(foreground.Value);
                // On little-endian machines the lowest byte comes first, so 0xFF336699 gives A=FF,
                // R=33, G=66, B=99. The upper four bytes of the long are not used.
                var result = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]));
                return result.Clone();
            }

            return Application.Current.TryFindResource(Brushes.TextNormalForegroundBrush);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Derives from FrameworkElement so that DefaultBrush is a dependency property and can be set
    /// or bound where the converter is declared in XAML.
    /// </summary>
    public class BrushOrSelectedColorConverter : System.Windows.FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// The magenta brush in the metadata is the default value shared by every instance that
        /// does not set DefaultBrush.
        /// </summary>
        public static readonly DependencyProperty DefaultBrushProperty = DependencyProperty.Register(
          "DefaultBrush",
          typeof(System.Windows.Media.SolidColorBrush),
          typeof(BrushOrSelectedColorConverter),
          new PropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Magenta)));


        public System.Windows.Media.Brush DefaultBrush
        {
            get
            {
                return (System.Windows.Media.Brush)this.GetValue(DefaultBrushProperty);
            }
            set
            {
                this.SetValue(DefaultBrushProperty, value);
            }
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Accepts one or two values. An empty array or more than two leaves the target
            // unchanged.
            if (!values.Any() || values.Count() > 2)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            var color0 = values[0] as System.Windows.Media.Color?;
            // values[0] may be a Color or anything whose text parses as a decimal int. For
            // example, -16777216 is 0xFF000000, which unpacks to opaque black.
            if (!color0.HasValue && values[0]!=null && int.TryParse(values[0].ToString(), out var value1))
            {
                // convert first try a param as a color
                var bytes = BitConverter.GetBytes(value1);
                color0 = System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
            }
            System.Windows.Media.Color? color1 = null;
            // The second colour is read only from a boxed long and is unpacked the same way as in
            // the tree-grid converter.
            if (values.Length > 1 && values[1] is long)
            {
                var value = (long)values[1];
                // convert first try a param as a color
                var bytes = BitConverter.GetBytes(value);
                color1 = System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
            }

            var brush = DefaultBrush;

            // A colour counts as missing when it is exactly all-zero transparent black. So the
            // first colour wins unless it is that value, then the second colour, and otherwise
            // DefaultBrush is used.
            if (color0 != null && color0 != System.Windows.Media.Color.FromArgb(0, 0, 0, 0))
            {
                brush = new System.Windows.Media.SolidColorBrush(color0.Value);
            }
            else if (color1 != null && color1 != System.Windows.Media.Color.FromArgb(0, 0, 0, 0))
            {
                brush = new System.Windows.Media.SolidColorBrush(color1.Value);
            }

            // Setting Opacity below works on this copy, so DefaultBrush, which may be shared or
            // frozen, is never changed. Cloning a frozen brush gives back an unfrozen one.
            brush = brush.Clone();

            //the easier next part : convert the optional alpha param, passed as an integer 0-100 to the percent-based value the Opacity brush property is
            //i.e. pass "10" for Opacity=0.1
            //additionally, things get a lot better when you remember that Double.TryParse doesn't throw
            double alpha = 100;
            // A parameter whose text does not parse leaves alpha at 0 because of TryParse, which
            // makes the brush fully transparent.
            if (parameter is double)
            {
                //used when binding
                alpha = (double)parameter;
            }
            else if (parameter != null)
            {
                //used when hardcoded
                Double.TryParse(parameter.ToString(), out alpha);
            }
            // Any value over 100 becomes fully opaque.
            if (alpha > 100)
            {
                //whoops. good thing we still have a default!
                alpha = 1;
            }

            // Worked values: "10" gives 0.1, "150" gives 1, "0.5" stays 0.5, and "1" stays 1
            // rather than becoming 0.01. Values from 0 to 1 are taken as fractions already.
            if (alpha > 1)
            {
                alpha /= 100.0; //convert to 0.1-1 range
            }
            brush.Opacity = alpha;

            return brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
     
    }
/// <summary>
    /// Converts a long value representing the time units tick.
    /// </summary>
    public class CalculateTimeFromTicksWithUnitConverter : System.Windows.FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// A static instance that is shared. TypeToConvertFrom must still be set on it, or every
        /// Convert returns DoNothing.
        /// </summary>
        public static CalculateTimeFromTicksWithUnitConverter Instance = new CalculateTimeFromTicksWithUnitConverter();

        /// <summary>
        /// Gets or sets the type to convert from. <see cref="WorkloadUnit"/> and <see cref="TimeUnit"/> are both accepted.
        /// </summary>
        /// <value>The type to convert from.</value>
        public System.Type TypeToConvertFrom
        {
            get { return (System.Type)GetValue(TypeToConvertFromProperty); }
            set { SetValue(TypeToConvertFromProperty, value); }
        }


        #region IMultiValueConverter Members

        public static readonly DependencyProperty TypeToConvertFromProperty =
            DependencyProperty.Register("TypeToConvertFrom", typeof(System.Type), typeof(CalculateTimeFromTicksWithUnitConverter), new PropertyMetadata(null));

        /// <summary>
        /// Passed unchanged as the per-day tick count to all four TickCalculator calls.
        /// </summary>
        private const long TICKS_PER_DAY = 288000000000;
        /// <summary>
        /// The unit from the last Convert that ran, stored as an int. ConvertBack rebuilds the unit
        /// from this field, so when several bindings share one instance, the most recent Convert
        /// decides it.
        /// </summary>
        private long _enumValue = 0;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // To avoid runtime exceptions.
            if (System.ComponentModel.DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue.Equals(true))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // Exactly three values are needed. Convert never reads the third, and ConvertBack
            // returns DoNothing for it.
            if (values.Count() != 3)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            var typeToConvertFrom = TypeToConvertFrom;
            // The tick sum must be a boxed long; an int or a double fails this test.
            if (typeToConvertFrom == null || !(values[0] is long) || values[1] == DependencyProperty.UnsetValue)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            long sum = (long)values[0];

            double convertToTime = 0;
            if (typeToConvertFrom == typeof(WorkloadUnit))
            {
                WorkloadUnit wduOut;
                // The unit is parsed from its text, so an enum value, its name or a number string
                // all work. Enum.TryParse also accepts numbers with no named member. A failed
                // parse throws instead of returning DoNothing.
                var result = Enum.TryParse(values[1].ToString(), out wduOut);
                if (result == false)
                    throw new InvalidCastException("Unable to cast value to WorkloadUnit.");

                _enumValue = (int)wduOut;

                convertToTime = TickCalculator.ConvertTicksInTimeUnit(sum, wduOut, TICKS_PER_DAY);

                return convertToTime;
            }

            if (typeToConvertFrom == typeof(TimeUnit))
            {
                TimeUnit timeUnit;
                var result = Enum.TryParse(values[1].ToString(), out timeUnit);
                if (result == false)
                    throw new InvalidCastException("Unable to cast value to TimeUnit.");

                _enumValue = (int)timeUnit;

                convertToTime = TickCalculator.ConvertTicksInTimeUnit(sum, timeUnit, TICKS_PER_DAY);

                return convertToTime;
            }

            // When TypeToConvertFrom is neither enum type, the result is 0.0.
            return convertToTime;
        }

        /// <summary>
        /// Builds one entry per source: the ticks, the unit, and DoNothing so the third source is
        /// left alone. For WorkloadUnit the unit entry is the raw int, but for TimeUnit it is the
        /// enum. Any other TypeToConvertFrom leaves the first two entries null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            object[] convertone = new object[3];

            // The value must be a string or null, because this cast throws for any other type.
            // Empty or null text becomes "0.00" formatted in the binding culture, which then
            // parses to 0.
            string v = (string)value;
            if (String.IsNullOrEmpty(v))
            {
                value = String.Format(culture, "{0:N2}", 0);
            }

            double convert;
            // Parsed with the binding culture the text was shown in; unparsable text becomes 0.
            var convertedResult = Double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out convert);
            if (convertedResult == false)
            {
                convert = 0;
            }

            if (TypeToConvertFrom == typeof(WorkloadUnit))
            {
                WorkloadUnit rv = (WorkloadUnit)_enumValue;
                convertone[1] = _enumValue;
                convertone[0] = TickCalculator.Calculate(convert, rv, TICKS_PER_DAY);
                
            }
            else if (TypeToConvertFrom == typeof(TimeUnit))
            {
                TimeUnit rv = (TimeUnit)_enumValue;
                convertone[1] = rv;
                convertone[0] = TickCalculator.Calculate(convert, rv, TICKS_PER_DAY);
               
            }
            convertone[2] = Binding.DoNothing;
            return convertone;
        }

        #endregion
    }

    /// <summary>
    /// Shows the first DateTime among the first two values and prefers values[0].
    /// </summary>
    public class DateToStringConverter : IMultiValueConverter
    {
        public static DateToStringConverter Instance = new DateToStringConverter();

        #region IMultiValueConverter Members

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            var convertValue = DateTime.MinValue;

            if ((values.Length != 0) && values[0] is DateTime)
            {
                convertValue = (DateTime)values[0];
            }
            else if ((values.Length > 1) && (values[1] is DateTime))
            {
                convertValue = (DateTime)values[1];
            }

            // MinValue and MaxValue, including the case where no value was a DateTime, are treated
            // as no date and give an empty string.
            if ((convertValue == DateTime.MinValue) ||
                (convertValue == DateTime.MaxValue))
            {
                return string.Empty;
            }

            // A string parameter becomes a label, as in "Due (short date)". ToShortDateString uses
            // the current thread culture, not the culture argument.
            if (parameter is string)
            {
                return string.Format("{0} ({1})", parameter, convertValue.ToShortDateString());
            }

            return convertValue.ToShortDateString();
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
    
    
    public class UtcToLocalTimeMultiValueConverter : IMultiValueConverter
    {
        public static UtcToLocalTimeMultiValueConverter Instance = new UtcToLocalTimeMultiValueConverter();

        /// <summary>
        /// The private constructor makes Instance the only object of this type.
        /// </summary>
        private UtcToLocalTimeMultiValueConverter()
        {
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return null;

            var dateToConvert = values[0];
            DateTime utcDate;
            // Only values[0] is read; anything that is not a DateTime gives null.
            if (dateToConvert is DateTime) // check if the date is set at all
                utcDate = (DateTime) dateToConvert;
            else
                return null;

            DateTime localDate = new DateTime();

            try 
            {
                // A DateTime whose Kind is Unspecified is read as UTC. ConvertTime throws when the
                // Kind is Local, because the source zone is not Local, and the catch below turns
                // any exception into null.
                localDate = TimeZoneInfo.ConvertTime(utcDate, TimeZoneInfo.Utc, TimeZoneInfo.Local);
            }
            catch
            {
                return null;
            }

            // Formatted with the default general pattern and the current UI culture, not the
            // culture argument.
            return localDate.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
