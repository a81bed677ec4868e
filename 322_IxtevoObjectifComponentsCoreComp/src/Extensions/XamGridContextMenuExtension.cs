/*
 * Opens a context menu built from the view model under the cursor in an Infragistics grid. The
 * attached ContextMenuOpeningHandler property holds a routed event: setting it subscribes the
 * opening handler to that event and a KeyDown handler to the element, and changing or clearing it
 * unsubscribes from the old event. The KeyDown handler stores whether the context menu key is
 * pressed in one static flag shared by all elements, and the next opening resets it and places the
 * menu at a relative point instead of the mouse point. The opening handler finds the view model,
 * builds the menu through ContextMenuExtension and opens it when it has items.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions
{
  public class XamGridContextMenuExtension : DependencyObject
  {
    private static bool _isContextMenuKeyPressed;
    
    public static readonly DependencyProperty ContextMenuOpeningHandlerProperty =
      DependencyProperty.RegisterAttached("ContextMenuOpeningHandler",
                                          typeof(RoutedEvent),
                                          typeof(XamGridContextMenuExtension),
                                          new PropertyMetadata(null, ContextMenuOpeningHandlerPropertyChanged));

    public static void SetContextMenuOpeningHandler(FrameworkElement element, RoutedEvent value)
    {
      // A null element throws before any value is set.
      if (element == null)
        throw new ArgumentNullException("Element must not be null");

      element.SetValue(ContextMenuOpeningHandlerProperty, value);
    }

    public static void ContextMenuOpeningEventHandler(object sender, RoutedEventArgs e)
    {
      var element = e.OriginalSource as FrameworkElement;
      if (element == null)
        return;

      var parent = (DependencyObject)sender;
      var configuration = ContextMenuExtension.GetContextMenuConfiguration(parent);
      var style = ContextMenuExtension.GetContextMenuItemStyle(parent);
      var placementMode = PlacementMode.MousePoint;

      ViewModel viewModel = null;

      // Inside a grid cells panel, only data rows give a view model; header and filter rows give
      // none, so no menu opens. Outside a cells panel, the element's own DataContext is used.
      var cell = UiHelper.TryFindParent<CellsPanel>(element);
      if (cell != null)
      {
        var row = cell.Row;
        if (!(row is HeaderRow) && !(row is FilterRow) && cell.DataContext is ViewModel)
          viewModel = (ViewModel)cell.DataContext;
      }
      else
      {
        var cellControl = element.DataContext as ViewModel;
        if (cellControl != null)
          viewModel = cellControl;
      }

      // The flag is reset here whether or not a menu is built, so one key press affects only the
      // next opening.
      if (_isContextMenuKeyPressed)
      {
        _isContextMenuKeyPressed = false;
        placementMode = PlacementMode.RelativePoint;
      }
      if (viewModel != null)
      {
        bool shiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
        // Admin mode needs both an admin user in the current context and Shift held down; its
        // negation is passed to GenerateContextMenu.
        bool isAdminMode = WorkspaceService.CurrentUserIsAdminInContext() && shiftPressed;
        element.ContextMenu = ContextMenuExtension.GenerateContextMenu(element, viewModel, !isAdminMode, configuration, style, placementMode, false);
        // A null menu or one without items is assigned but not opened.
        if (element.ContextMenu != null && element.ContextMenu.HasItems)
        {
          element.ContextMenu.IsOpen = true;
        }

      }

      // The event is marked handled whenever the original source is a FrameworkElement, even when
      // no view model was found, so later handlers that skip handled events do not see it.
      e.Handled = true;
    }

    /// <summary>
    /// The handler delegates are kept in static fields so the same instances are added and removed
    /// when the attached property changes.
    /// </summary>
    public static readonly RoutedEventHandler ContextMenuOpeningHandler = ContextMenuOpeningEventHandler;

    private static void SetIsContextMenuKeyPressed(object sender, KeyEventArgs e)
    {
      // Only the Apps key changes the flag, and Keyboard.IsKeyDown is true while that key is down.
      if (e.Key == Key.Apps)
        _isContextMenuKeyPressed = Keyboard.IsKeyDown(e.Key);
    }

    private static readonly KeyEventHandler SetIsContextMenuKeyPressedHandler = SetIsContextMenuKeyPressed;

    public static void ContextMenuOpeningHandlerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Handlers for the old event are removed before handlers for the new one are added, so
      // reassigning the property moves the subscription instead of adding a second one.
      if (e.OldValue != null)
      {
        ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, ContextMenuOpeningHandler);
        ((FrameworkElement)d).RemoveHandler(UIElement.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
      }

      if (e.NewValue != null)
      {
        ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, ContextMenuOpeningHandler);
        ((FrameworkElement)d).AddHandler(UIElement.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
      }
    }
  }
}
