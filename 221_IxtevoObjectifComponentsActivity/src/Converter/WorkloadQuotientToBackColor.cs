/*
 * Picks a background brush by comparing a fixed planned workload (values[0]) with the workload
 * from requirements (values[1]). It returns a clone of the matching configured brush with an
 * opacity taken from the converter parameter. The brushes are dependency properties, so XAML can
 * replace the defaults of GreenYellow for lower, Yellow for equal and OrangeRed for higher. Null
 * is returned when the input count is wrong, a value is unset, or neither number conversion
 * succeeds.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class WorkloadQuotientToBackColor : FrameworkElement, IMultiValueConverter
    {
        #region Properties
        /// <summary>
        /// Brush for a fixed planned workload below the workload from requirements.
        /// </summary>
        public SolidColorBrush WorkloadQuotientLowerColorBrush
        {
            get => (SolidColorBrush)GetValue(WorkloadQuotientLowerColorBrushProperty);
            set => SetValue(WorkloadQuotientLowerColorBrushProperty, value);
        }

        /// <summary>
        /// The default brush object in PropertyMetadata is shared across instances; Convert clones
        /// it before changing Opacity.
        /// </summary>
        public static readonly DependencyProperty WorkloadQuotientLowerColorBrushProperty =
            DependencyProperty.Register("WorkloadQuotientLowerColorBrush", typeof(SolidColorBrush),
            typeof(UserInterfaceComponent.UiCore.Converters.ReplacedValueToBackColor),
            new PropertyMetadata(new SolidColorBrush(Colors.GreenYellow)));

        /// <summary>
        /// Brush for a fixed planned workload equal to the workload from requirements.
        /// </summary>
        public SolidColorBrush WorkloadQuotientEqualColorBrush
        {
            get => (SolidColorBrush)GetValue(WorkloadQuotientEqualColorBrushProperty);
            set => SetValue(WorkloadQuotientEqualColorBrushProperty, value);
        }

        public static readonly DependencyProperty WorkloadQuotientEqualColorBrushProperty =
            DependencyProperty.Register("WorkloadQuotientEqualColorBrush", typeof(SolidColorBrush),
            typeof(UserInterfaceComponent.UiCore.Converters.ReplacedValueToBackColor),
            new PropertyMetadata(new SolidColorBrush(Colors.Yellow)));

        /// <summary>
        /// Brush for a fixed planned workload above the workload from requirements.
        /// </summary>
        public SolidColorBrush WorkloadQuotientHigherColorBrush
        {
            get => (SolidColorBrush)GetValue(WorkloadQuotientHigherColorBrushProperty);
            set => SetValue(WorkloadQuotientHigherColorBrushProperty, value);
        }

        public static readonly DependencyProperty WorkloadQuotientHigherColorBrushProperty =
            DependencyProperty.Register("WorkloadQuotientHigherColorBrush", typeof(SolidColorBrush),
            typeof(UserInterfaceComponent.UiCore.Converters.ReplacedValueToBackColor),
            new PropertyMetadata(new SolidColorBrush(Colors.OrangeRed)));
        #endregion

        /// <summary>
        /// Static instance
        /// </summary>
        public static WorkloadQuotientToBackColor Instance = new WorkloadQuotientToBackColor();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values are required; otherwise no brush is returned.
            if (values.Length != 2)
            {
                return null;
            }

            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return null;
            }

            double opacity = 1.0;
            // The parameter must be null or a string; any other type makes the cast throw.
            if (!string.IsNullOrEmpty((string)parameter))
            {
                double.TryParse((string)parameter, out opacity);
            }
            // Values above 100 fall back to full opacity, and values in (1, 100] are treated as
            // percentages. For example, "50" gives 0.5, "0.3" stays 0.3 and "150" gives 1.
            if (opacity > 100)
            {
                opacity = 1;
            }

            if (opacity > 1.0)
            {
                opacity = opacity / 100.0;
            }

            SolidColorBrush brush = null;

            try
            {
                double fixedPlannedWorkload = System.Convert.ToDouble(values[0]);
                double workloadFromRequirements = System.Convert.ToDouble(values[1]);
                // Cloned so that setting Opacity leaves the brush held in the dependency property
                // untouched.
                brush = GetBackColorBrush(fixedPlannedWorkload, workloadFromRequirements).Clone();
            }
            catch (Exception) // if parsing to double is not possible try long again
            {
                // Reached only when the double conversion throws; if this also fails, brush stays
                // null and the method returns null.
                try
                {
                    long fixedPlannedWorkload = System.Convert.ToInt64(values[0]);
                    long workloadFromRequirements = System.Convert.ToInt64(values[1]);
                    brush = GetBackColorBrush(fixedPlannedWorkload, workloadFromRequirements).Clone();
                }
                catch (Exception) { }
            }

            if (brush != null)
            {
                brush.Opacity = opacity;
                return brush;
            }

            return null;
        }

        /// <summary>
        /// Gets the color depending on the difference of the fixed planned workload to the workload from requirements
        /// </summary>
        /// <param name="fixedPlannedWorkload">The fixed planned workload</param>
        /// <param name="workloadFromRequirements">The workload from requirements</param>
        private SolidColorBrush GetBackColorBrush(long fixedPlannedWorkload, long workloadFromRequirements)
        {
            // Example: fixed 5 and requirements 8 gives the lower brush; fixed 8 and requirements
            // 8 gives the equal brush.
            if (fixedPlannedWorkload < workloadFromRequirements)
            {
                return WorkloadQuotientLowerColorBrush;
            }
            else if (fixedPlannedWorkload == workloadFromRequirements)
            {
                return WorkloadQuotientEqualColorBrush;
            }
            else
            {
                return WorkloadQuotientHigherColorBrush;
            }
        }

        /// <summary>
        /// Same rule on doubles; equality is exact, so 7.0 against 7.0000001 counts as lower, not
        /// equal.
        /// </summary>
        private SolidColorBrush GetBackColorBrush(double fixedPlannedWorkload, double workloadFromRequirements)
        {
            if (fixedPlannedWorkload < workloadFromRequirements)
            {
                return WorkloadQuotientLowerColorBrush;
            }
            else if (fixedPlannedWorkload == workloadFromRequirements)
            {
                return WorkloadQuotientEqualColorBrush;
            }
            else
            {
                return WorkloadQuotientHigherColorBrush;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
