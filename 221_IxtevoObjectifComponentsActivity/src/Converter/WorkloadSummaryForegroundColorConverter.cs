/*
 * Picks a foreground brush for a workload summary from the fixed planned workload (values[0]) and
 * the workload from requirements (values[1]). Time recording rows, marked by a
 * CostCenterTimeRecordingViewModel in values[2], use a simpler two-brush rule. Every brush is a
 * dependency property that defaults to null, so a brush not set in XAML yields a null foreground.
 * Null, Binding.DoNothing or wrongly typed inputs return Binding.DoNothing.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class WorkloadSummaryForegroundColorConverter : FrameworkElement, IMultiValueConverter
    {
        #region Brushes
        /// <summary>
        /// Gets or sets the unplanned brush
        /// </summary>
        public Brush UnplannedBrush
        {
            get => (Brush)GetValue(UnplannedBrushProperty);
            set => SetValue(UnplannedBrushProperty, value);
        }
        /// <summary>
        /// Used when both workloads are zero, and for a NaN difference.
        /// </summary>
        public static readonly DependencyProperty UnplannedBrushProperty =
            DependencyProperty.Register("UnplannedBrush", typeof(Brush), typeof(WorkloadSummaryForegroundColorConverter),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Unedited Brush
        /// </summary>
        public Brush UneditedBrush
        {
            get => (Brush)GetValue(UneditedBrushProperty);
            set => SetValue(UneditedBrushProperty, value);
        }
        /// <summary>
        /// Used when the workload from requirements is zero but the fixed planned workload is not,
        /// and for a zero workload in time recording rows.
        /// </summary>
        public static readonly DependencyProperty UneditedBrushProperty =
            DependencyProperty.Register("UneditedBrush", typeof(Brush), typeof(WorkloadSummaryForegroundColorConverter), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Threshold Met Brush
        /// </summary>
        public Brush ThresholdMetBrush
        {
            get => (Brush)GetValue(ThresholdMetBrushProperty);
            set => SetValue(ThresholdMetBrushProperty, value);
        }
        public static DependencyProperty ThresholdMetBrushProperty =
            DependencyProperty.Register("ThresholdMetBrush", typeof(Brush), typeof(WorkloadSummaryForegroundColorConverter), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Threshold Unmet Brush
        /// </summary>
        public Brush ThresholdUnmetBrush
        {
            get => (Brush)GetValue(ThresholdUnmetBrushProperty);
            set => SetValue(ThresholdUnmetBrushProperty, value);
        }
        public static DependencyProperty ThresholdUnmetBrushProperty =
            DependencyProperty.Register("ThresholdUnmetBrush", typeof(Brush), typeof(WorkloadSummaryForegroundColorConverter), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Threshold Exceeded Brush
        /// </summary>
        public Brush ThresholdExceededBrush
        {
            get => (Brush)GetValue(ThresholdExceededBrushProperty);
            set => SetValue(ThresholdExceededBrushProperty, value);
        }
        public static DependencyProperty ThresholdExceededBrushProperty =
            DependencyProperty.Register("ThresholdExceededBrush", typeof(Brush), typeof(WorkloadSummaryForegroundColorConverter), new UIPropertyMetadata(null));

        #endregion

        /// <summary>
        /// Static instance
        /// </summary>
        public static WorkloadSummaryForegroundColorConverter Instance = new WorkloadSummaryForegroundColorConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or Binding.DoNothing slot anywhere means a source is not ready, so the target
            // keeps its value.
            if (values.Any(value => value == null || value == Binding.DoNothing))
            {
                return Binding.DoNothing;
            }

            // Time recording rows use a simpler rule: zero workload in values[1] counts as
            // unedited, anything else as met, and values[0] is ignored. A values[1] that is not
            // a boxed double stops the conversion.
            if (values.Length > 2 && values[2] is CostCenterTimeRecordingViewModel)
            {
                if (!(values[1] is double workload))
                {
                    return Binding.DoNothing;
                }

                if (workload == 0)
                {
                    return UneditedBrush;
                }
                else
                {
                    return ThresholdMetBrush;
                }
            }
            else if (values.Any(value => !(value is double) && !(value is ViewModel)))
            {
                return Binding.DoNothing;
            }

            // Assumes at least two values with doubles at index 0 and 1; a ViewModel in either
            // slot makes the cast throw.
            double fixedPlannedWorkload = (double)values[0];
            double workloadFromRequirements = (double)values[1];

            // Example: fixed 0 and requirements 0 gives Unplanned; fixed 5 and requirements 0
            // gives Unedited.
            if (workloadFromRequirements == 0 && fixedPlannedWorkload == 0)
            {
                return UnplannedBrush;
            }
            else if (workloadFromRequirements == 0)
            {
                return UneditedBrush;
            }
            else
            {
                // Example: fixed 10 and requirements 8 gives diff 2, so Unmet; fixed 6 and
                // requirements 8 gives -2, so Exceeded; 8 and 8 gives Met.
                double diff = fixedPlannedWorkload - workloadFromRequirements;
                if (diff > 0)
                {
                    return ThresholdUnmetBrush;
                }
                else if (diff < 0)
                {
                    return ThresholdExceededBrush;
                }
                else if (diff == 0)
                {
                    return ThresholdMetBrush;
                }
                else
                {
                    // Reached only when diff is NaN, since every comparison with NaN is false.
                    return UnplannedBrush;
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
