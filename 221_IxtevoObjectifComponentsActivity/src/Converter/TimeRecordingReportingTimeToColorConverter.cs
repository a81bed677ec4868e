using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{

    /// <summary>
    /// Converts the reporting time
    /// </summary>
    public class TimeRecordingReportingTimeToColorConverter : FrameworkElement, IMultiValueConverter
    {
        /// <summary>
        /// The converter instance
        /// </summary>
        public static TimeRecordingReportingTimeToColorConverter Instance = new TimeRecordingReportingTimeToColorConverter();

        /// <summary>
        /// Gets or sets the unplanned brush.
        /// </summary>
        /// <value>The unplanned brush.</value>
        public Brush UnplannedBrush
        {
            get => (Brush)GetValue(UnplannedBrushProperty);
            set => SetValue(UnplannedBrushProperty, value);
        }

        /// <summary>
        /// Defines the unplanned brush property
        /// </summary>
        public static readonly DependencyProperty UnplannedBrushProperty =
            DependencyProperty.Register(
                "UnplannedBrush", typeof(Brush), typeof(TimeRecordingReportingTimeToColorConverter),
                new UIPropertyMetadata(null));


        /// <summary>
        /// Gets or sets the unedited brush.
        /// </summary>
        /// <value>The unedited brush.</value>
        public Brush UneditedBrush
        {
            get => (Brush)GetValue(UneditedBrushProperty);
            set => SetValue(UneditedBrushProperty, value);
        }

        /// <summary>
        /// Defines the unedited brush.
        /// </summary>
        public static readonly DependencyProperty UneditedBrushProperty =
            DependencyProperty.Register(
                "UneditedBrush", typeof(Brush), typeof(TimeRecordingReportingTimeToColorConverter),
                new UIPropertyMetadata(null));




        /// <summary>
        /// Gets or sets the threshold met brush.
        /// </summary>
        /// <value>The threshold met brush.</value>
        public Brush ThresholdMetBrush
        {
            get => (Brush)GetValue(ThresholdMetBrushProperty);
            set => SetValue(ThresholdMetBrushProperty, value);
        }

        /// <summary>
        /// Defines the threshold met brush.
        /// </summary>
        public static DependencyProperty ThresholdMetBrushProperty =
            DependencyProperty.Register(
                "ThresholdMetBrush", typeof(Brush), typeof(TimeRecordingReportingTimeToColorConverter),
                new UIPropertyMetadata(null));





        /// <summary>
        /// Gets or sets the threshold unmet brush.
        /// </summary>
        /// <value>The threshold unmet brush.</value>
        public Brush ThresholdUnmetBrush
        {
            get => (Brush)GetValue(ThresholdUnmetBrushProperty);
            set => SetValue(ThresholdUnmetBrushProperty, value);
        }

        /// <summary>
        /// Defines the threshold unmet brush.
        /// </summary>
        public static DependencyProperty ThresholdUnmetBrushProperty =
            DependencyProperty.Register(
                "ThresholdUnmetBrush", typeof(Brush), typeof(TimeRecordingReportingTimeToColorConverter),
                new UIPropertyMetadata(null));





        /// <summary>
        /// Gets or sets the threshold exceeded brush.
        /// </summary>
        /// <value>The threshold exceeded brush.</value>
        public Brush ThresholdExceededBrush
        {
            get => (Brush)GetValue(ThresholdExceededBrushProperty);
            set => SetValue(ThresholdExceededBrushProperty, value);
        }

        /// <summary>
        /// Defines the threshold exceeded brush.
        /// </summary>
        public static DependencyProperty ThresholdExceededBrushProperty =
            DependencyProperty.Register(
                "ThresholdExceededBrush", typeof(Brush), typeof(TimeRecordingReportingTimeToColorConverter),
                new UIPropertyMetadata(null));

        #region IMultiValueConverter Members


        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values are required: the first must be a GroupColumnPanel whose cell is a
            // GroupCell, and any other shape falls back to the unplanned brush instead of
            // throwing.
            if (values == null || values.Length != 2 ||
                !(values[0] is Infragistics.Controls.Grids.Primitives.GroupColumnPanel tempPanel) ||
                !(tempPanel.Cell is Infragistics.Controls.Grids.Primitives.GroupCell tempCell))
            {
                return UnplannedBrush;
            }

            // Only the first column whose key contains "WorkingTimeDifference" is used, and its
            // key is later matched against the period keys, so the period has to be part of that
            // column key.
            var colName = tempCell.Column.AllColumns?.
                Where(col => col.Key.Contains("WorkingTimeDifference") )?.FirstOrDefault()?.Key;
            if (string.IsNullOrWhiteSpace(colName))
            {
                return UnplannedBrush;
            }



            // The second value maps each period key to its planned and actual hours, and any other
            // type is treated as unplanned.
            if (!(values[1] is Dictionary<string, WorkingTimePerIntervalViewModel> periodToHoursMap))
            {
                return UnplannedBrush;
            }

            // If no period key is found inside the column key, the difference stays 0 and the cell
            // gets the threshold met brush, not the unplanned brush.
            double difference = 0;

            foreach (System.Collections.Generic.KeyValuePair<string, WorkingTimePerIntervalViewModel> kvp in periodToHoursMap)
            {
                // This is a substring match that stops at the first hit in dictionary order, so a
                // key contained in another key (for example "1" inside "11") can pick the wrong
                // period.
                if (colName.Contains(kvp.Key))
                {
                    // Planned minus actual: planned 8 and actual 9 give -1, which means exceeded,
                    // while planned 8 and actual 6 give 2, which means unmet.
                    difference = kvp.Value.PlannedWorkingTime - kvp.Value.ActualWorkingTime;
                    break;
                }
            }

            if (difference < 0)
            {
                return ThresholdExceededBrush;
            }
            if (difference > 0)
            {
                return ThresholdUnmetBrush;
            }

            // Exact zero is needed here. NaN fails all three tests and falls through to the
            // unplanned brush.
            if (Math.Abs(difference) == 0)
            {
                return ThresholdMetBrush;
            }

            return UnplannedBrush;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion




    }
}
