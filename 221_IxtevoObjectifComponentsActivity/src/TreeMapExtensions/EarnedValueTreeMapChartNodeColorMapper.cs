/*
 * Colors the nodes of the earned value tree map by a performance index. MapValue reads the node's
 * EarnedValueTreeMapChartNodeViewModel and takes the schedule or cost performance index chosen by
 * the pane's color property. It turns the packed color from EarnedValueTreeMapColorMapper into a
 * brush, while nodes without planned value get a fixed light fill. PropertyChanged is raised only
 * through RaisePropertyChanged.
 */
using Infragistics.Controls.Charts;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.TreeMapExtensions
{
    public class EarnedValueTreeMapChartNodeColorMapper : RangeMapper, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // INotifyPropertyChanged Members

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override void MapValue(TreemapNode node)
        {
            // Nodes with another data context, or with no chart pane, keep their current fill.
            if (!(node.DataContext is EarnedValueTreeMapChartNodeViewModel dataContext))
            {
                return;
            }

            if (dataContext.ChartPane == null)
            {
                return;
            }

            // If the pane's color kind matches neither case, the index stays 0.0 and is still
            // passed to the color function.
            var performanceIndicatorValue = 0.0;
            switch (dataContext.ChartPane.ColorIndicatorValueKindAsEnum)
            {
                case EarnedValueTreeMapChartColorProperty.ScheduledPerformanceIndex:
                    performanceIndicatorValue = dataContext.ScheduledPerformanceIndex;
                    break;
                case EarnedValueTreeMapChartColorProperty.CostPerformanceIndex:
                    performanceIndicatorValue = dataContext.CostPerformanceIndex;
                    break;
            }

            Brush brush;

            // Planned values at or below 0.00001, including zero and negatives, count as no
            // planned value.
            if (dataContext.PlannedValue <= 0.00001)
            {
                brush = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFD5E2F2"));
            }
            else
            {
                // The bytes come out lowest-first on a little-endian machine, so the packed value
                // is read as ARGB. For example, 0xFF336699 gives bytes 99,66,33,FF and becomes
                // A=FF, R=33, G=66, B=99.
                var rgba = BitConverter.GetBytes(EarnedValueTreeMapColorMapper.GetPerformanceIndicatorColor(performanceIndicatorValue));
                brush = new SolidColorBrush(Color.FromArgb(rgba[3], rgba[2], rgba[1], rgba[0]));
            }

            node.Fill = brush;
        }

        public override void ResetValue(TreemapNode node)
        {
        }
    }
}
