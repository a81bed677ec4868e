/*
 * A semantic-event state machine that, on a click, opens a state-change command menu for the view
 * model behind the clicked Button and then cancels every DragDropStateMachine registered on the
 * button and its ancestors. The menu is a ContextMenu placed under the button and filled with the
 * commands of the ChangeStateDynamicCommandExtension, or with one localized empty-message item.
 * Commands are requested only when the view model's ShowDynamicCommands is set. Items are built
 * here with icons decoded from byte arrays and a help context, and parent lookup walks content,
 * logical and visual parents.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

// ReSharper disable once InheritdocConsiderUsage
[SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
public class XamGridStateSelectionStateMachine : BaseSemanticStateMachine
{
  /// <summary>
  /// Containers that are not framework elements are reported as unhandled; otherwise the element
  /// itself is used only when its exact type is Button, and the nearest Button ancestor in all
  /// other cases.
  /// </summary>
  [SemanticEventHandler(SemanticEvents.Click)]
  public override HandlerResponse Click(BaseSemanticEventParams baseEventParams)
  {
    if (baseEventParams.ContainerElement is not FrameworkElement originalSource)
      return HandlerResponse.Unhandled;
    if (typeof(Button) != originalSource.GetType())
      originalSource = TryFindParent<Button>(originalSource);

    if (originalSource.DataContext is not ViewModel viewModel || viewModel.ViewModelState == ViewModelState.UnInitialized)
      return HandlerResponse.Unhandled;
    DependencyObject dependencyObject = originalSource;
    // An empty property name and no custom function mean the commands come straight from the
    // extension.
    CreateStateSelectionMenu(originalSource, dependencyObject, viewModel, "", null);

    // Walks up from the button through UiHelper.TryFindParent and cancels every
    // DragDropStateMachine attached to each element on the way; elements without a state machine
    // collection are skipped.
    for (var fe = originalSource; fe != null; fe = UiHelper.TryFindParent<FrameworkElement>(fe))
    {
      var stateMachineCollection = Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager.GetStateMachineCollection(fe);
      if (stateMachineCollection == null)
        continue;
      foreach (var dragDropStateMachine in stateMachineCollection.OfType<DragDropStateMachine>())
        dragDropStateMachine.Cancel();
    }

    return HandlerResponse.Handled;
  }

  private static void CreateStateSelectionMenu(FrameworkElement originalSource, DependencyObject dependencyObject,
    ViewModel viewModel, string propertyName,
    Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction)
  {
    var contextMenuItemStyle = ContextMenuExtension.GetContextMenuItemStyle(dependencyObject);
    originalSource.ContextMenu =
      GenerateStateContextMenu(originalSource, viewModel, propertyName, contextMenuItemStyle, customFunction);
    // Only menus with items are opened; a null view model leaves ContextMenu set to null.
    if (originalSource.ContextMenu is { HasItems: true })
      originalSource.ContextMenu.IsOpen = true;
  }

  private static ContextMenu GenerateStateContextMenu(FrameworkElement placementTarget, ViewModel contextViewModel
    , string propertyName, Style contextMenuItemStyle

    , Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction)
  {
    if (contextViewModel == null) return null;

    var contextMenu = new ContextMenu
    {
      PlacementTarget = placementTarget,
      Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
      DataContext = contextViewModel,
      MinWidth = placementTarget.ActualWidth < 140 ? 140 : placementTarget.ActualWidth,
      Background = System.Windows.Media.Brushes.White,
    };

    // Items are styled with the application-level DynamicStateCommandMenuItemStyle resource, or
    // with null when it is missing or is not a Style.
    var itemMenuStyle = Application.Current.TryFindResource("DynamicStateCommandMenuItemStyle") as Style;
    InsertStateCommands(contextMenu, contextViewModel, propertyName, itemMenuStyle, customFunction);

    return contextMenu;
  }

  private static void InsertStateCommands(ContextMenu contextMenu, ViewModel contextViewModel, string propertyName,
    Style contextMenuItemStyle,
    Func<ViewModel, string, IDynamicViewModelCommandExtension, List<DynamicViewModelCommand>> customFunction = null)
  {
    var extension =
      DynamicViewModelCommandExtensionService.GetDynamicViewModelCommandExtensions()
        .FirstOrDefault(ex => ex.GetType().Name == "ChangeStateDynamicCommandExtension");

    if (extension == null) return;

    var dynamicCommands = new List<DynamicViewModelCommand>();
    // The else belongs to the inner if. When ShowDynamicCommands is false the list stays empty, so
    // the menu gets only the placeholder item.
    if (contextViewModel.ShowDynamicCommands)
      if (customFunction != null)
        dynamicCommands = customFunction(contextViewModel, propertyName, extension);
      else
        dynamicCommands = extension.GetDynamicCommands(contextViewModel).ToList();

    var menuIndex = 0;
    // InitSubMenuItems is an iterator, so each MenuItem is created as the loop asks for it, in
    // command order.
    foreach (var contextMenuItem in InitSubMenuItems(dynamicCommands, contextMenuItemStyle))
    {
      contextMenu.Items.Insert(menuIndex, contextMenuItem);
      menuIndex++;
    }

    if (menuIndex == 0)
    {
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

  /// <summary>
  /// Each command becomes one MenuItem with the command name as header and the command itself as
  /// DataContext; an icon is added only when the command's Icon bytes are not null.
  /// </summary>
  private static IEnumerable<MenuItem> InitSubMenuItems(List<DynamicViewModelCommand> dynamicCommands,
    Style contextMenuItemStyle)
  {
    foreach (var dynamicCommand in dynamicCommands)
    {
      var menuItem = new MenuItem
      {
        Header = dynamicCommand.Name,
        DataContext = dynamicCommand,
        Style = contextMenuItemStyle
      };

      if (dynamicCommand.Icon != null)
        menuItem.Icon = new Image { Source = LoadImage(dynamicCommand.Icon) };

      HelpProvider.SetHelpContext(menuItem, dynamicCommand);

      yield return menuItem;
    }
  }

  /// <summary>
  /// Null or empty data returns null, which leaves the Image without a source. The OnLoad cache
  /// option makes EndInit read the whole stream, so disposing the stream afterwards is allowed, and
  /// Freeze makes the bitmap read-only and usable from other threads.
  /// </summary>
  private static BitmapImage LoadImage(byte[] imageData)
  {
    if (imageData == null || imageData.Length == 0) return null;
    var image = new BitmapImage();
    using (var mem = new MemoryStream(imageData))
    {
      mem.Position = 0;
      image.BeginInit();
      image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
      image.CacheOption = BitmapCacheOption.OnLoad;
      image.UriSource = null;
      image.StreamSource = mem;
      image.EndInit();
    }

    image.Freeze();
    return image;
  }

  /// <summary>
  /// Climbs recursively through GetParentObject and returns the first ancestor of type T, or null
  /// once the top is reached; the child itself is never tested.
  /// </summary>
  public static T TryFindParent<T>(DependencyObject child)
    where T : DependencyObject
  {
    var parentObject = GetParentObject(child);

    if (parentObject == null) return null;

    if (parentObject is T parent)
      return parent;

    return TryFindParent<T>(parentObject);
  }

  /// <summary>
  /// Content elements use ContentOperations and then their logical Parent, and never reach
  /// VisualTreeHelper.GetParent, which throws for objects that are not Visual or Visual3D.
  /// Framework elements without a logical parent fall through to the visual parent.
  /// </summary>
  public static DependencyObject GetParentObject(DependencyObject child)
  {
    if (child == null)
      return null;

    //handle content elements separately
    if (child is ContentElement contentElement)
    {
      var parentObject = ContentOperations.GetParent(contentElement);
      if (parentObject != null)
        return parentObject;

      var fce = contentElement as FrameworkContentElement;
      return fce?.Parent;
    }

    //also try searching for parent in framework elements (such as DockPanel, etc)
    if (child is FrameworkElement frameworkElement)
    {
      var parent = frameworkElement.Parent;
      if (parent != null)
        return parent;
    }

    //if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
    return VisualTreeHelper.GetParent(child);
  }
}
