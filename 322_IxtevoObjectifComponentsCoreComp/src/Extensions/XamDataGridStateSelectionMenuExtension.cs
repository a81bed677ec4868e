/*
 * Builds and opens a context menu of state-change commands for a view model, either for a
 * XamDataGrid cell or for an element hosted in a Grid. The mouse handlers find the view model from
 * the clicked record or from the element's DataContext and then call CreateStateSelectionMenu.
 * That method asks GenerateStateContextMenu for a new ContextMenu, and InsertStateCommands fills
 * it from a dynamic command extension chosen by type name, or with a single localized placeholder
 * item when no commands come back. The handlers leave the mouse event unhandled on every early
 * return and mark it handled once a menu has been built.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

[SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
public static class XamDataGridStateSelectionMenuExtension
{
  /// <summary>
  /// Replaces any existing ContextMenu on originalSource; the item style is read from
  /// dependencyObject. The menu opens only when it has items, so nothing opens when the view model
  /// was null (ContextMenu becomes null) or when no matching extension was found (the menu stays
  /// empty).
  /// </summary>
  public static void CreateStateSelectionMenu(this FrameworkElement originalSource, DependencyObject dependencyObject,
    ViewModel viewModel, string propertyName, string commandExtensionName,
    Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction)
  {
    var contextMenuItemStyle = ContextMenuExtension.GetContextMenuItemStyle(dependencyObject);
    originalSource.ContextMenu =
      GenerateStateContextMenu(originalSource, viewModel, propertyName, commandExtensionName, contextMenuItemStyle,
        customFunction);

    if (originalSource.ContextMenu is { HasItems: true })
      originalSource.ContextMenu.IsOpen = true;
  }

  /// <summary>
  /// The sender must be a DataItemPresenter with a Field and a DataPresenter, the clicked element
  /// must sit inside a DataRecordPresenter of that presenter, and the record's item must be a
  /// ViewModel with HasChangeStateAccessKind; the field name is passed on as propertyName for
  /// customFunction.
  /// </summary>
  public static void QueryStateSelectionMenuOpeningEventHandler(object sender, MouseButtonEventArgs e,
    Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction)
  {
    if (e.OriginalSource is not FrameworkElement) return;
    if (sender is not DataItemPresenter dataItemPresenter) return;

    var propertyName = dataItemPresenter.Field;
    var dataPresenterBase = dataItemPresenter.DataPresenter;

    if (dataPresenterBase == null || propertyName == null)
      return;

    var dataRecordPresenter =
    Infragistics.Windows.Utilities.GetAncestorFromType(e.OriginalSource as DependencyObject, typeof(DataRecordPresenter), true,
        dataPresenterBase) as DataRecordPresenter;

    if (dataRecordPresenter == null) return;

    // The row is focused before the view-model checks, so a click that ends up opening no menu
    // still moves focus to the record.
    dataRecordPresenter.Focus();

    if (dataRecordPresenter.DataRecord.DataItem is not ViewModel viewModel) return;
    if (!viewModel.HasChangeStateAccessKind) return;
    CreateStateSelectionMenu(dataItemPresenter, dataPresenterBase, viewModel, propertyName.Name, string.Empty,
      customFunction);

    e.Handled = true;
  }

  /// <summary>
  /// The placement target is the source itself only when its exact type is Grid, not a subclass;
  /// otherwise the nearest Grid ancestor is used. View models that are still UnInitialized get no
  /// menu.
  /// </summary>
  public static void StateSelectionMenuOpeningEventHandler(object sender, MouseButtonEventArgs e)
  {
    if (e.OriginalSource is not FrameworkElement originalSource) return;
    if (typeof(Grid) != originalSource.GetType())
      originalSource = UiHelper.TryFindParent<Grid>(originalSource);

    if (originalSource.DataContext is not ViewModel viewModel || viewModel.ViewModelState == ViewModelState.UnInitialized)
      return;
    var dependencyObject = (DependencyObject)sender;
    CreateStateSelectionMenu(originalSource, dependencyObject, viewModel, string.Empty, string.Empty, null);

    e.Handled = true;
  }

  private static ContextMenu GenerateStateContextMenu(FrameworkElement placementTarget, ViewModel contextViewModel,
    string propertyName, string commandExtensionName, Style contextMenuItemStyle,
    Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction)
  {
    if (contextViewModel == null) return null;

    // MinWidth is at least 140 and otherwise the target's rendered width: a 90-wide cell gives
    // 140, a 200-wide one gives 200.
    var contextMenu = new ContextMenu
    {
      PlacementTarget = placementTarget,
      Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
      DataContext = contextViewModel,
      MinWidth = placementTarget.ActualWidth < 140 ? 140 : placementTarget.ActualWidth,
      Background = System.Windows.Media.Brushes.White,
    };

    // TryFindResource gives null for a missing key, and the as-cast gives null for a resource that
    // is not a Style; in both cases the items get a null Style.
    var itemMenuStyle = Application.Current.TryFindResource("DynamicStateCommandMenuItemStyle") as Style;
    InsertStateCommands(contextMenu, contextViewModel, propertyName, commandExtensionName, itemMenuStyle, customFunction);

    return contextMenu;
  }

  private static void InsertStateCommands(ContextMenu contextMenu, ViewModel contextViewModel, string propertyName,
    string commandExtensionName, Style contextMenuItemStyle,
    Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction = null)
  {
    // The extension is matched by the short name of its runtime type, defaulting to
    // ChangeStateDynamicCommandExtension; the first match wins.
    var commandExtension = string.IsNullOrEmpty(commandExtensionName)
      ? "ChangeStateDynamicCommandExtension"
      : commandExtensionName;
    var extension =
      DynamicViewModelCommandExtensionService.GetDynamicViewModelCommandExtensions()
        .FirstOrDefault(ex => ex.GetType().Name == commandExtension);
    if (extension == null) return;

    var dynamicCommands = new List<DynamicViewModelCommand>();

    // A custom function replaces the extension's own command list entirely; on both paths the
    // initial empty list is overwritten.
    if (customFunction != null)
      dynamicCommands = customFunction.Invoke(contextViewModel, propertyName, extension);
    else
      dynamicCommands = extension.GetDynamicCommands(contextViewModel).ToList();

    var menuIndex = 0;
    // Items are inserted at increasing indexes, which keeps the command order; menuIndex ends up
    // as the count of inserted items.
    foreach (var contextMenuItem in ContextMenuExtension.InitSubMenuItems(dynamicCommands, contextMenuItemStyle))
    {
      contextMenu.Items.Insert(menuIndex, contextMenuItem);
      menuIndex++;
    }

    if (menuIndex == 0)
    {
      // Falls back to the ContextMenu_LazyLoading_Empty key when the extension has no message of
      // its own; either value is then localized.
      var contextMenuEmpty = extension.NoLazySubItemsMessage;
      var stringEmpty = string.IsNullOrEmpty(contextMenuEmpty) ? "ContextMenu_LazyLoading_Empty" : contextMenuEmpty;

      var menuItem = new MenuItem
      {
        Header = LocalizationManager.Instance.Localize(stringEmpty),
        Style = contextMenuItemStyle
      };

      contextMenu.Items.Insert(0, menuItem);
    }
  }
}
