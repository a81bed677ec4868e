/*
 * Attached properties that switch the header, filter row and group-by area on XamGrid controls.
 * Each visibility callback runs on the element the property is set on. It collects the XamGrid
 * descendants that UiHelper.FindVisualChildren returns at that moment and pushes the new setting
 * into each one, so grids added to the tree later are not touched by these callbacks.
 * AllowGrouping has no callback; it is read from each grid when the grouping bar is turned on and
 * can block that grid.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

using System.Windows;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

public class XamGridExtension : DependencyObject
{
  /// <summary>
  /// Defaults to true. It is read from each XamGrid itself, not from the element where
  /// IsGroupingBarVisible is set, so it only takes effect when attached to the grid.
  /// </summary>
  public static readonly DependencyProperty AllowGroupingProperty =
    DependencyProperty.RegisterAttached("AllowGrouping", typeof(bool), typeof(XamGridExtension),
      new PropertyMetadata(true));

  /// <summary>
  /// Defaults to true, and WPF runs the callback only when the value actually changes, so grids
  /// keep their own header setting until the value moves away from that default.
  /// </summary>
  public static readonly DependencyProperty IsHeaderVisibleProperty =
    DependencyProperty.RegisterAttached("IsHeaderVisible", typeof(bool), typeof(XamGridExtension),
      new PropertyMetadata(true, OnIsHeaderVisibleChanged));

  /// <summary>
  /// Defaults to false, so grids are not changed until the value is first set to true.
  /// </summary>
  public static readonly DependencyProperty IsFilterBarVisibleProperty =
    DependencyProperty.RegisterAttached("IsFilterBarVisible", typeof(bool), typeof(XamGridExtension),
      new PropertyMetadata(false, OnIsFilterBarVisibleChanged));

  public static readonly DependencyProperty IsGroupingBarVisibleProperty =
    DependencyProperty.RegisterAttached("IsGroupingBarVisible", typeof(bool), typeof(XamGridExtension),
      new PropertyMetadata(false, OnIsGroupingBarVisibleChanged));

  public static readonly DependencyProperty IsMeFilterActiveProperty =
    DependencyProperty.RegisterAttached("IsMeFilterActive", typeof(bool), typeof(XamGridExtension),
      new PropertyMetadata(false, OnIsMeFilterActiveChanged));

  public static bool GetIsFilterBarVisible(DependencyObject obj)
  {
    return (bool)obj.GetValue(IsFilterBarVisibleProperty);
  }

  public static void SetIsFilterBarVisible(DependencyObject obj, bool value)
  {
    obj.SetValue(IsFilterBarVisibleProperty, value);
  }

  public static bool GetIsGroupingBarVisible(DependencyObject obj)
  {
    return (bool)obj.GetValue(IsGroupingBarVisibleProperty);
  }

  public static void SetIsGroupingBarVisible(DependencyObject obj, bool value)
  {
    obj.SetValue(IsGroupingBarVisibleProperty, value);
  }

  public static bool GetIsHeaderVisible(DependencyObject obj)
  {
    return (bool)obj.GetValue(IsHeaderVisibleProperty);
  }

  public static void SetIsHeaderVisible(DependencyObject obj, bool value)
  {
    obj.SetValue(IsHeaderVisibleProperty, value);
  }

  public static bool GetIsMeFilterActive(DependencyObject obj)
  {
    return (bool)obj.GetValue(IsMeFilterActiveProperty);
  }

  public static void SetIsMeFilterActive(DependencyObject obj, bool value)
  {
    obj.SetValue(IsMeFilterActiveProperty, value);
  }

  public static bool GetAllowGrouping(DependencyObject obj)
  {
    return (bool)obj.GetValue(AllowGroupingProperty);
  }

  public static void SetAllowGrouping(DependencyObject obj, bool value)
  {
    obj.SetValue(AllowGroupingProperty, value);
  }


  private static void OnIsFilterBarVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
  {
    if (sender is not FrameworkElement frameworkElementPropertyChange) return;
    var enumerable = UiHelper.FindVisualChildren<XamGrid>(frameworkElementPropertyChange);

    // False removes the filter UI; true shows a filter row at the top, scoped to the column
    // layout.
    if ((bool)e.NewValue == false)
      foreach (var xamGrid in enumerable)
        xamGrid.FilteringSettings.AllowFiltering = FilterUIType.None;

    if ((bool)e.NewValue)
      foreach (var xamGrid in enumerable)
      {
        xamGrid.FilteringSettings.AllowFiltering = FilterUIType.FilterRowTop;
        xamGrid.FilteringSettings.FilteringScope = FilteringScope.ColumnLayout;
      }
  }

  private static void OnIsGroupingBarVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    if (d is not FrameworkElement frameworkElementPropertyChange) return;
    var enumerable = UiHelper.FindVisualChildren<XamGrid>(frameworkElementPropertyChange);

    if ((bool)e.NewValue == false)
      foreach (var xamGrid in enumerable)
        xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Hidden;

    // When the bar is turned on, grids whose own AllowGrouping is false are skipped and keep their
    // current area, for example Hidden if the bar was turned off earlier.
    if ((bool)e.NewValue)
      foreach (var xamGrid in enumerable)
        if ((bool)xamGrid.GetValue(AllowGroupingProperty))
          xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Top;
  }

  private static void OnIsHeaderVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    if (d is not FrameworkElement frameworkElementPropertyChange) return;
    var enumerable = UiHelper.FindVisualChildren<XamGrid>(frameworkElementPropertyChange);

    if ((bool)e.NewValue == false)
      foreach (var xamGrid in enumerable)
      {
        xamGrid.ColumnLayoutHeaderVisibility = ColumnLayoutHeaderVisibility.Never;
        // Stores the value on each grid as a local value, so GetIsHeaderVisible on a grid reports
        // the state set from its ancestor; any grid whose own value changes because of this runs
        // this callback again for its own descendants.
        xamGrid.SetValue(IsHeaderVisibleProperty, false);
      }

    if ((bool)e.NewValue)
      foreach (var xamGrid in enumerable)
      {
        xamGrid.ColumnLayoutHeaderVisibility = ColumnLayoutHeaderVisibility.Always;
        xamGrid.SetValue(IsHeaderVisibleProperty, true);
      }
  }

  private static void OnIsMeFilterActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
  }
}
