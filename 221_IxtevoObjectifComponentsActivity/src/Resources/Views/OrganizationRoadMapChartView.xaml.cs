/*
 * Code-behind for a roadmap timeline chart. Two filters split activity ports into input and output
 * lists. The button handlers move the DateTimeAxis selected time to show an event, reset it, or
 * centre the zoom window on today. ShowDetailsButtonClick stores the button's position relative to
 * the timeline in _detailsButtonPosition, and OnEventDetailsLoadedResetPositionHandler later reads
 * it to place the details panel, so a show click has to come before the details load for that
 * position to be current. When the axis loads, today is selected and the surrounding layout is
 * adjusted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Controls;
using Infragistics.Controls.Timelines;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class OrganizationRoadMapChartView
    {
        #region Variables
        /// <summary>
        /// Top-left of the last clicked show-details button in timeline coordinates; it stays (0,0)
        /// until the first click.
        /// </summary>
        private Point _detailsButtonPosition;
        #endregion

        #region Constructors
        public OrganizationRoadMapChartView()
        {
            InitializeComponent();
        }
        #endregion

        #region Resources

        private void ActivityPortsInputFilter(object sender, FilterEventArgs e)
        {
            var port = e.Item as RoadMapActivityPortViewModel;
            // Both filters reject items that are not RoadMapActivityPortViewModel, so such items
            // appear in neither list.
            e.Accepted = port != null && port.IsInput;
        }

        private void ActivityPortsOutputFilter(object sender, FilterEventArgs e)
        {
            var port = e.Item as RoadMapActivityPortViewModel;
            e.Accepted = port != null && !port.IsInput;
        }
        private void ShowDetailsButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as ButtonBase;
            if (button == null)
                return;
            var eventControl = button.TryFindParent<EventTitle>();
            if (eventControl == null)
                return;
            var dateTimeAxis = timeline.Axis as DateTimeAxis;
            if (dateTimeAxis == null)
                return;
            // The cast expects the event's Time to hold a DateTime.
            dateTimeAxis.SelectedTime = (DateTime)eventControl.Time;
            var location = button.TransformToAncestor(timeline);
            // Transforming the origin point gives the button's top-left corner in timeline
            // coordinates.
            _detailsButtonPosition = location.Transform(new Point());
        }
        private void HideDetailsButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as ButtonBase;
            if (button == null)
                return;
            var dateTimeAxis = timeline.Axis as DateTimeAxis;
            if (dateTimeAxis == null)
                return;
            // Hiding does not clear the selection; it moves it back to the axis minimum.
            dateTimeAxis.SelectedTime = dateTimeAxis.Minimum;
        }
        private void TimerangeNowButtonClick(object sender, RoutedEventArgs e)
        {
            if (!(timeline.Axis is DateTimeAxis axis))
            {
                return;
            }

            try
            {
                var nowDate = DateTime.Now.Date;
                // Today is used only if it falls inside the axis bounds; otherwise nothing
                // changes.
                if (nowDate >= axis.Minimum && nowDate <= axis.Maximum)
                {
                    var minDate = axis.Minimum.Date;
                    var maxDate = axis.Maximum.Date;
                    var diffDays = (maxDate - minDate).TotalDays;
                    // Today's place is computed as a 0 to 1 fraction of the axis span, so on a
                    // 10-day axis with today 5 days after the minimum it is 0.5.
                    var nowRangePosition = (nowDate - minDate).TotalDays / diffDays;
                    var zoomLegnthProportion = (timeline.Zoombar.Range.Maximum - timeline.Zoombar.Range.Minimum);
                    // The zoom window keeps its width and is centred on today, so a width of 0.2
                    // at position 0.5 gives 0.4 to 0.6; clamping to 0 and 1 narrows it near the
                    // edges, so position 0.05 gives 0 to 0.15.
                    timeline.Zoombar.Range = new Range
                    {
                        Minimum = Math.Max(0, Convert.ToDouble(nowRangePosition) - zoomLegnthProportion / 2),
                        Maximum = Math.Min(1, Convert.ToDouble(nowRangePosition) + zoomLegnthProportion / 2)
                    };

                    axis.SelectedTime = nowDate;
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }
        private void TimelineAxisOnLoaded(object sender, RoutedEventArgs e)
        {
            var axis = timeline.Axis as DateTimeAxis;
            if (axis == null)
                return;
            axis.SelectedTime = DateTime.Now.Date;
            try
            {
                // This assumes the sender's grandparent is a Grid with at least three rows; its
                // third row is switched to automatic height.
                var grid = (Grid)(sender as DependencyObject).GetParentObject()?.GetParentObject();
                grid.RowDefinitions[2].Height = GridLength.Auto;
                var axisGrid = timeline.Axis.FindChild<Grid>();
                var canvas = axisGrid.FindChild<Canvas>();
                var thumb = canvas.FindChild<AxisThumb>();
                var border = thumb.FindChild<Border>();
                // The visual tree is walked down to the axis thumb's Border, which is then pushed
                // 2000 units upward by a negative top margin; a failure anywhere in this walk is
                // caught and ignored.
                border.Margin = new Thickness(0, -2000, 0, 0);
            }
            catch
            {
                //ignored
            }
        }
        #endregion
        #region Event handlers
        private void OnEventDetailsLoadedResetPositionHandler(object sender, RoutedEventArgs e)
        {
            // The handler may be raised on the EventDetails itself or on an element inside it, so
            // when needed it searches upward.
            var eventDetails = sender as EventDetails ?? ((DependencyObject)sender).TryFindParent<EventDetails>();
            if (eventDetails == null)
                return;
            // The details panel is set 14 units below the recorded button top through Canvas.Top,
            // which takes effect only inside a Canvas.
            eventDetails.SetValue(Canvas.TopProperty, _detailsButtonPosition.Y + 14);
            eventDetails.VerticalAlignment = VerticalAlignment.Top;
        }
        #endregion
    }
}
