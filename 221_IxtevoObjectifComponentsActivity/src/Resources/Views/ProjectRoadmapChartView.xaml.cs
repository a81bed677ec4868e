/*
 * Code-behind for a project roadmap timeline that handles pin filtering, event detail popups,
 * jumping to today and one-time adjustments when the axis loads. Two collection filters split
 * activity ports into input and output pins. A show-details click sets a flag, selects the event's
 * time on the date axis and records the button's position; when the details element then loads,
 * its handler uses that flag and position to place the details just below the button, and clears
 * the flag. The axis minimum serves as the "no selection" time, which is how hide-details closes
 * them. The now button recentres the zoombar on today while keeping its width.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Controls.Timelines;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ProjectRoadMapChartView : ContentControl
    {
        #region Members

        /// <summary>
        /// Set by ShowDetailsButtonClick and cleared by OnEventDetailsLoadedResetPositionHandler,
        /// so only details opened through the button get repositioned.
        /// </summary>
        private bool isShowDetailsClicked;

        /// <summary>
        /// Top-left corner of the last clicked show-details button, in timeline coordinates; only
        /// its Y is read when placing the details.
        /// </summary>
        public Point _detailsButtonPosition;


        #endregion

        public ProjectRoadMapChartView()
        {
            this.InitializeComponent();
        }

        #region Input and Output pins

        private void ActivityPortsInputFilter(object sender, FilterEventArgs e)
        {
            // Items that are not RoadMapActivityPortViewModel are rejected by both filters.
            var pin = e.Item as RoadMapActivityPortViewModel;
            e.Accepted = pin != null && pin.IsInput;
        }

        private void ActivityPortsOutputFilter(object sender, FilterEventArgs e)
        {
            var pin = e.Item as RoadMapActivityPortViewModel;
            e.Accepted = pin != null && !pin.IsInput;
        }
        #endregion


        #region Event Handling

        private void ShowDetailsButtonClick(object sender, RoutedEventArgs e)
        {
            // The flag is raised before the checks and lowered on each early return, so a click
            // that cannot select an event leaves no pending reposition.
            this.isShowDetailsClicked = true;

            var sourceButton = sender as ButtonBase;
            if (sourceButton == null)
            {
                this.isShowDetailsClicked = false;
                return;
            }

            var timeline = this.timeline;
            var details = UiHelper.TryFindParent<EventTitle>((DependencyObject)sender);
            if (details == null)
            {
                this.isShowDetailsClicked = false;
                return;
            }
            var axis = this.timeline.Axis as DateTimeAxis;
            if (axis == null)
            {
                this.isShowDetailsClicked = false;
                return;
            }

            var selectedTime = (DateTime)details.Time;
            // Passing through Minimum, the deselected value, first ensures that assigning the
            // event time is a change even when that time is already selected.
            axis.SelectedTime = axis.Minimum;
            axis.SelectedTime = selectedTime;

            // The transform is relative to the timeline, not the screen, so the stored point is in
            // timeline coordinates.
            var generalTransform = sourceButton.TransformToAncestor(timeline);
            var screenPos = generalTransform.Transform(new Point(0, 0));
            this._detailsButtonPosition = screenPos;
        }

        private void HideDetailsButtonClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is ButtonBase))
            {
                return;
            }

            var axis = this.timeline.Axis as DateTimeAxis;
            if (axis == null)
            {
                return;
            }
            // Setting the selected time back to Minimum clears the selection and so hides the
            // details.
            axis.SelectedTime = axis.Minimum;
        }

        private void TimerangeNowButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var timeline = this.timeline;
                var axis = this.timeline.Axis as DateTimeAxis;
                if (axis == null)
                {
                    return;
                }

                // Date drops the time of day; if today lies outside the axis range, the zoombar
                // and selection are left unchanged.
                var now = DateTime.Now.Date;
                if (now < axis.Minimum || now > axis.Maximum)
                {
                    return;
                }

                var timelineTotalStart = axis.Minimum.Date;
                var timelineTotalEnd = axis.Maximum.Date;

                var timelineTotalTimespan = timelineTotalEnd.Subtract(timelineTotalStart).TotalDays;
                // Today is expressed as a fraction of the axis span: on a 30-day axis with today
                // at day 15 the fraction is 0.5, and a zoombar 0.2 wide becomes 0.4 to 0.6. Near
                // either end the bounds are clamped to 0 and 1, which narrows the range instead of
                // shifting it.
                var relativeCurrentTime = now.Subtract(timelineTotalStart).TotalDays/timelineTotalTimespan;
                var zoombarCurrentTimerage = timeline.Zoombar.Range.Maximum - timeline.Zoombar.Range.Minimum;
                timeline.Zoombar.Range = new Infragistics.Controls.Range
                                             {
                                                 Minimum = Math.Max(0, relativeCurrentTime - zoombarCurrentTimerage/2),
                                                 Maximum = Math.Min(1, relativeCurrentTime + zoombarCurrentTimerage/2),
                                             };

                axis.SelectedTime = now;

            }
            catch (Exception)
            {
            }
        }
        #endregion

        private void TimelineAxisOnLoaded(object sender, RoutedEventArgs e)
        {
            // On load today is selected without checking it against the axis range.
            var axis = this.timeline.Axis as DateTimeAxis;
            if (axis == null)
            {
                return;
            }

            var now = DateTime.Now.Date;

            axis.SelectedTime =now;

            try
            {
                // The loaded element's grandparent is taken as a Grid whose third row is switched
                // to auto height; if any lookup in this block fails, the catch skips the remaining
                // template changes.
                var gridAxis = UiHelper.GetParentObject(UiHelper.GetParentObject(sender as DependencyObject)) as Grid;

                gridAxis.RowDefinitions[2].Height = GridLength.Auto;

                var canvasAxis = UiHelper.FindChild<Canvas>(UiHelper.FindChild<Grid>(this.timeline.Axis));
                var axisThumb = UiHelper.FindChild<AxisThumb>(canvasAxis);
                var axisBorder = UiHelper.FindChild<Border>(axisThumb);

                // A -2000 top margin moves the axis thumb's border far above its canvas.
                axisBorder.Margin = new Thickness(0, -2000, 0, 0);
            }
            catch
            {
            }
        }

        private void OnEventDetailsLoadedResetPositionHandler(object sender, RoutedEventArgs e)
        {
            // The sender may be the EventDetails itself or an element inside one.
            var details = sender as EventDetails ??
                          UiHelper.TryFindParent<EventDetails>((DependencyObject)sender);

            // Details that load without a preceding show-details click are marked handled and left
            // where they are.
            if (!this.isShowDetailsClicked || details == null)
            {
                e.Handled = true;
                this.isShowDetailsClicked = false;
                return;
            }

            this.isShowDetailsClicked = false;
            // The details are placed 14 units below the recorded top of the button through
            // Canvas.Top and aligned to the top.
            details.SetValue(Canvas.TopProperty, this._detailsButtonPosition.Y + 14);
            details.VerticalAlignment = VerticalAlignment.Top;
        }
    }
}
