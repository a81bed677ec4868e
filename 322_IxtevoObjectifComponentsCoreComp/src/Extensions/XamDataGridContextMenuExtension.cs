/*
 * Builds and opens a context menu on demand for a data grid, from the view model behind the
 * clicked row. Setting ContextMenuOpeningHandler to a routed event subscribes the shared opening
 * handler to that event and a KeyDown handler on the element. The KeyDown handler records whether
 * the Apps key was pressed, and the opening handler consumes that flag once to place the menu by a
 * relative point instead of the mouse. The opening handler finds the ViewModel through the clicked
 * DataRecord, its enclosing cell, or the element's DataContext. It then generates the menu through
 * ContextMenuExtension and marks the event handled.
 */
using System;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions
{
    using System.Windows;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Erweiterung des XamDataGrid, um ein Ereignis bereitzustellen, das ausgelöst wird, wenn sich
    /// das Kontextmenü öffnet.
    /// </summary>
    public class XamDataGridContextMenuExtension : DependencyObject
    {
        /// <summary>
        /// Dieses abhängige Objekt stellt ein Ereignis bereit, das beim Öffnen des Kontextmenüs ausgelöst wird.
        /// </summary>
        public static readonly DependencyProperty ContextMenuOpeningHandlerProperty =
            DependencyProperty.RegisterAttached(
                "ContextMenuOpeningHandler",
                typeof(RoutedEvent),
                typeof(XamDataGridContextMenuExtension),
                new PropertyMetadata(null, ContextMenuOpeningHandlerPropertyChanged));

        /// <summary>
        /// One delegate instance, reused for every element that attaches the event, and passed to
        /// both AddHandler and RemoveHandler.
        /// </summary>
        public static readonly RoutedEventHandler ContextMenuOpeningHandler = ContextMenuOpeningEventHandler;

        private static readonly KeyEventHandler SetIsContextMenuKeyPressedHandler = SetIsContextMenuKeyPressed;
        /// <summary>
        /// A single static flag shared by all attached elements. A key press on any of them sets
        /// it, and the next menu opening on any of them clears it.
        /// </summary>
        private static bool _isContextMenuKeyPressed;

        public static void SetContextMenuOpeningHandler(FrameworkElement element, RoutedEvent value)
        {
            if (element == null)
            {
                throw new System.ArgumentNullException("Element must not be null");
            }

            element.SetValue(ContextMenuOpeningHandlerProperty, value);
        }

        public static void ContextMenuOpeningEventHandler(object sender, RoutedEventArgs e)
        {
            // When the original source is not a FrameworkElement, the method returns without
            // setting Handled, so the event continues to route.
            if (!(e.OriginalSource is FrameworkElement selectedContent))
            {
                return;
            }

            var senderDependencyObject = (DependencyObject)sender;
            var contextMenuConfiguration = ContextMenuExtension.GetContextMenuConfiguration(senderDependencyObject);
            var contextMenuItemStyle = ContextMenuExtension.GetContextMenuItemStyle(senderDependencyObject);
            var placementMode = PlacementMode.MousePoint;

            var selectedDataRecord = selectedContent.DataContext as DataRecord;
            ViewModel viewModel = null;

            // The clicked element's DataContext may not be a record, for example an element inside
            // a cell template. The code then walks up to the enclosing CellValuePresenter; failing
            // that, a ViewModel DataContext is used directly.
            if (selectedDataRecord == null)
            {
                var selectedCell = selectedContent.TryFindParent<CellValuePresenter>();
                if (selectedCell != null)
                {
                    selectedDataRecord = selectedCell.DataContext as DataRecord;
                }
                else if (selectedContent.DataContext is ViewModel dataContext)
                {
                    viewModel = dataContext;
                }
            }

            // A record found by either route wins. If its DataItem is not a ViewModel, viewModel
            // becomes null and no menu is built.
            if (selectedDataRecord != null)
            {
                viewModel = selectedDataRecord.DataItem as ViewModel;
            }

            // Reset here, so the next opening by mouse goes back to MousePoint placement.
            if (_isContextMenuKeyPressed)
            {
                _isContextMenuKeyPressed = false;
                placementMode = PlacementMode.RelativePoint;
            }

            if (viewModel != null)
            {
                var activateAdminCommandOptions = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
                // True unless the user is an admin in context and Shift is held. An admin with
                // Shift gives false, an admin without Shift gives true, and a non-admin with Shift
                // gives true.
                var isAdminCommandUsed = !(WorkspaceService.CurrentUserIsAdminInContext() && activateAdminCommandOptions);

                // Replaces whatever menu the element had on every opening.
                selectedContent.ContextMenu = ContextMenuExtension.GenerateContextMenu(
                    selectedContent,
                    viewModel,
                    isAdminCommandUsed,
                    contextMenuConfiguration,
                    contextMenuItemStyle,
                    placementMode,
                    false);

                // The menu is opened only when it has items.
                if (selectedContent.ContextMenu != null && selectedContent.ContextMenu.HasItems)
                {
                    selectedContent.ContextMenu.IsOpen = true;
                }
            }

            // Handled is set even when no view model or no items were found, which ends routing of
            // this event here.
            e.Handled = true;
        }

        private static void SetIsContextMenuKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Apps)
            {
                // Only the Apps key writes the flag; other keys leave a pending value unchanged.
                _isContextMenuKeyPressed = Keyboard.IsKeyDown(e.Key);
            }
        }

        /// <summary>
        /// The old event's handlers are removed before the new ones are added, so changing the
        /// value moves the subscription instead of duplicating it. Setting null detaches both
        /// handlers. The casts require d to be a FrameworkElement.
        /// </summary>
        public static void ContextMenuOpeningHandlerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, ContextMenuOpeningHandler);
                ((FrameworkElement)d).RemoveHandler(FrameworkElement.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
            }

            if (e.NewValue != null)
            {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, ContextMenuOpeningHandler);
                ((FrameworkElement)d).AddHandler(FrameworkElement.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
            }
        }
    }
}
