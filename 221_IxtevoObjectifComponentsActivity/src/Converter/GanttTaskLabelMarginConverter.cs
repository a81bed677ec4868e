/*
 * Computes the margin of the left or right text label of a Gantt bar. When centring is asked for,
 * a label whose bar is partly scrolled out of the visible ScrollViewer area is moved back into
 * view. The parameter picks the side, and ten bound values supply the ScrollViewer, the bar's
 * container and grid, the label and the sizes involved. Sizes are scaled by any ScaleTransform
 * layout transform, then the bar's bounds are mapped into the ScrollViewer's coordinates and
 * compared with the viewport edges.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
  public class GanttTaskLabelMarginConverter : IMultiValueConverter
  {
    public static GanttTaskLabelMarginConverter Instance = new GanttTaskLabelMarginConverter();

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (!(parameter is string parameterValue) || parameterValue != "Left" && parameterValue != "Right")
      {
        return Binding.DoNothing;
      }

      var isLeftLabel = parameterValue == "Left";

      if (values.Count() != 10)
      {
        return Binding.DoNothing;
      }

      // values[0] must hold a value; null or unset stops the conversion.
      if (values[0] == null || values[0] == DependencyProperty.UnsetValue)
      {
        return Binding.DoNothing;
      }

      bool shouldCenterLabel = false;
      if (values[1] is bool shouldCenterText)
      {
        shouldCenterLabel = shouldCenterText;
      }

      if (!(values[2] is ScrollViewer ganttContainer))
      {
        return Binding.DoNothing;
      }

      var containerElement = values[3] as FrameworkElement;
      if (containerElement == null)
      {
        return Binding.DoNothing;
      }

      double xMarginToContainer;
      if (values[4] is double uxMarginToContainer)
      {
        xMarginToContainer = uxMarginToContainer;
      }
      else
      {
        return Binding.DoNothing;
      }

      // Margin and label width are multiplied by the ScaleX of their element's layout transform,
      // so a margin of 10 at ScaleX 1.5 becomes 15.
      if (containerElement.LayoutTransform is ScaleTransform st)
      {
        xMarginToContainer *= st.ScaleX;
      }

      if (!(values[5] is Grid grid))
      {
        return Binding.DoNothing;
      }

      if (!(values[6] is FrameworkElement labelElement))
      {
        return Binding.DoNothing;
      }

      double labelElementWidth;
      if (values[7] is double width)
      {
        labelElementWidth = width;
      }
      else
      {
        return Binding.DoNothing;
      }

      if (labelElement.LayoutTransform is ScaleTransform labelTransform)
      {
        labelElementWidth *= labelTransform.ScaleX;
      }

      var ganttContainerSize = new Rect(0, 0, ganttContainer.ActualWidth, ganttContainer.ActualHeight);
      Rect transformedElementBounds;

      // TransformToAncestor throws when the grid is not a descendant of the ScrollViewer, for
      // example while it is not yet in the visual tree. In that case the plain outward margin is
      // returned.
      try
      {
        transformedElementBounds = grid.TransformToAncestor(ganttContainer).TransformBounds(new Rect(0,0,grid.ActualWidth,grid.ActualHeight));
      }
      catch
      {
        return isLeftLabel
          ? new Thickness(-xMarginToContainer, 0, 0, 0)
          : new Thickness(0, 0, -xMarginToContainer, 0);
      }

      // True when the label still fits beside the bar inside the viewport. A left label needs the
      // bar to start at least the margin away from the viewport's left edge, and a right label
      // needs it to end at least the margin before the right edge.
      var labelElementFitsToSetLeft = isLeftLabel
          ? transformedElementBounds.Left - xMarginToContainer >= 0
          : ganttContainerSize.Right >= transformedElementBounds.Right + xMarginToContainer;

      // The bar's hidden width plus the margin plus half the label width must stay below half the
      // grid width. Example: bar left at -50, margin 20, label width 60, grid width 300 gives 50 +
      // 20 + 30 = 100 < 150, and -50 - 20 < 0 means the label does not fit, so a centred left
      // label gets a left margin of 50.
      var shouldAllocateLabelToRightSide =
          -transformedElementBounds.Left + xMarginToContainer + labelElementWidth / 2 < grid.ActualWidth / 2;
      var shouldAllocateLabelToLeftSide =
          transformedElementBounds.Right - ganttContainerSize.Right + xMarginToContainer + labelElementWidth / 2 < grid.ActualWidth / 2;

      // The outward margin (-xMarginToContainer) is kept unless centring is on, the label does not
      // fit and the side check passes. Only then does the margin equal the bar width hidden past
      // the viewport edge.
      return isLeftLabel
          ? !shouldCenterLabel || labelElementFitsToSetLeft || !shouldAllocateLabelToRightSide
              ? new Thickness(-xMarginToContainer, 0, 0, 0)
              : new Thickness(-transformedElementBounds.Left, 0, 0, 0)
          : !shouldCenterLabel || labelElementFitsToSetLeft || !shouldAllocateLabelToLeftSide
              ? new Thickness(0, 0, -xMarginToContainer, 0)
              : new Thickness(0, 0, transformedElementBounds.Right - ganttContainerSize.Right, 0);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
  }
}
