using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  /// <summary>
  /// Class is used to convert value from multivalue, which has two items
  /// That value identify if Work is bound with WorkloadUnit or duration is bound with TimeUnit
  /// </summary>
  [SuppressMessage("ReSharper", "RedundantNameQualifier")]
  public class CalculateTimeFromTicksWithUnitConverter : FrameworkElement, IMultiValueConverter
  {
    #region Constants
    /// <summary>
    /// One day in ticks, where a tick is 100 ns: 288,000,000,000 ticks is 28,800 s, which is 8
    /// hours. A day here means an 8-hour working day, not 24 hours.
    /// </summary>
    private const long TICKS_PER_DAY = 288000000000L;
    #endregion Constants

    #region DependencyProperties
    /// <summary>
    /// Type of the variable that cause the launch of converter 
    /// </summary>
    public static readonly
      DependencyProperty TypeToConvertFromProperty =
      DependencyProperty.Register(
      "TypeToConvertFrom",
      typeof(Type),
      typeof(CalculateTimeFromTicksWithUnitConverter));
    #endregion DependencyProperties
    #region Instance
    public static CalculateTimeFromTicksWithUnitConverter Instance = new CalculateTimeFromTicksWithUnitConverter();
    #endregion Instance

    #region Fields
    /// <summary>
    /// Value represented in int type
    /// </summary>
    private long _enumValue;
    #endregion Fields

    #region Properties
    /// <summary>
    /// Selected enumaration type
    /// </summary>
    public Type TypeToConvertFrom
    {
      get => (Type)GetValue(TypeToConvertFromProperty);
      set => SetValue(TypeToConvertFromProperty, value);
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Methods called when ticks and time units are changed.
    /// </summary>
    /// <param name="values">Time and time unit</param>
    /// <returns>Calculated value from ticks to another time unit.</returns>
    [SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType")]
    [SuppressMessage("ReSharper", "HeuristicUnreachableCode")]
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Reads the default of the design-mode property, which is true only inside a designer, so
      // nothing is computed there.
      if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(
        typeof(DependencyObject)).DefaultValue)
      {
        return Binding.DoNothing;
      }

      if (values.Count() != 2)
      {
        return Binding.DoNothing;
      }

      var type = TypeToConvertFrom;

      if (type == null)
      {
        return Binding.DoNothing;
      }

      // values[0] must be boxed as long. An int tick count is rejected, not widened.
      if (!(values[0] is long) || values[1] == DependencyProperty.UnsetValue)
      {
        return Binding.DoNothing;
      }

      var allTicks = (long)values[0];
      double outputValue = 0.0;
      if (type == typeof(WorkloadUnit))
      {
        WorkloadUnit workloadUnit;
        // The unit is parsed from its string form, so either a unit name or a numeric string is
        // accepted. A value that does not parse throws instead of returning DoNothing.
        if (!Enum.TryParse(values[1].ToString(), out workloadUnit))
        {
          throw new InvalidCastException("Unable to cast value to " + nameof(WorkloadUnit) + ".");
        }

        _enumValue = (int)workloadUnit;
        outputValue = TickCalculator.ConvertTicksInTimeUnit(allTicks, workloadUnit, TICKS_PER_DAY);
      }
      else if (type == typeof(TimeUnit))
      {
        TimeUnit timeUnit;
        if (!Enum.TryParse(values[1].ToString(), out timeUnit))
        {
          throw new InvalidCastException("Unable to cast value to " + nameof(TimeUnit) + ".");
        }

        _enumValue = (int)timeUnit;
        outputValue = TickCalculator.ConvertTicksInTimeUnit(allTicks, timeUnit, TICKS_PER_DAY);
      }

      // For a type other than these two units the result is 0.0.
      return outputValue;
    }

    /// <summary>
    /// Converter use for binding two ways.
    /// </summary>
    /// <returns>Value represented in ticks and WorkloadUnit or TimeUnit.</returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      var returnObjects = new object[2];
      //By specification, converting back value, switching from WorkloadUnit to TimeUnit, the value will be set to 0.
      //With this, when user enters string, all defined checks, like, is it less than 0, or character, will not be checked.
      if (string.IsNullOrEmpty((string)value))
      {
        // Empty text is treated as zero ticks.
        value = string.Format(culture, "{0:N2}", 0);
      }

      double hours;
      // Parsing uses the binding culture. Unparsable text reports an error
      // and stores zero ticks.
      if (!double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, culture, out hours))
      {
        ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|CalculateTimeFromTicksConverter_Exceptions_CannotConvertInputValue", null)); 
        hours = 0;
      }

      if (TypeToConvertFrom == typeof(WorkloadUnit))
      {
        var key = (WorkloadUnit)(int)_enumValue;
        // The WorkloadUnit branch returns the raw long for the unit, while the TimeUnit branch
        // returns the enum value.
        returnObjects[1] = _enumValue;
        returnObjects[0] = TickCalculator.Calculate(hours, key, TICKS_PER_DAY);
      }
      else if (TypeToConvertFrom == typeof(TimeUnit))
      {
        var timeUnit = (TimeUnit)(int)_enumValue;
        returnObjects[1] = timeUnit;
        returnObjects[0] = TickCalculator.Calculate(hours, timeUnit, TICKS_PER_DAY);
      }

      return returnObjects;
    }
    #endregion Methods
  }
}
