/*
 * Attached properties let XAML connect a chosen routed event on an element to one of two static
 * handlers. One handler reacts to the space bar on a tree item, and the other replaces the default
 * mouse-down selection. Setting a property to a RoutedEvent makes its change callback detach the
 * handler from the old event and attach it to the new one, so the property value decides which
 * event is listened to. Both paths end in ToggleIsMarkedForImport, which may redirect to a parent
 * view model and then ask the conflict browser view model to refresh its marked-for-import counts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml
{
    /// <summary>
    /// All members are static, so the cached handler delegates and metadata are shared by every
    /// element that uses these attached properties.
    /// </summary>
    public class ConflictTreeHandlers
    {
        #region PreviewSpaceBarDown

        /// <summary>
        /// The default value is null, so no handler is attached until a RoutedEvent is assigned;
        /// the change callback does the attaching.
        /// </summary>
        private static readonly PropertyMetadata PreviewSpaceBarDownMetaData =
            new PropertyMetadata(null, PreviewSpaceBarDownChanged);

        /// <summary>
        /// The value stored is a RoutedEvent, not a flag. The element is subscribed to whichever
        /// event is assigned here, and the handler expects a key event to do a Space check.
        /// </summary>
        public static readonly DependencyProperty PreviewSpaceBarDownProperty =
            DependencyProperty.RegisterAttached(
                "PreviewSpaceBarDown",
                typeof (RoutedEvent),
                typeof (ConflictTreeHandlers),
                PreviewSpaceBarDownMetaData);

        /// <summary>
        /// One delegate instance is used for both AddHandler and RemoveHandler, across all
        /// elements.
        /// </summary>
        private static readonly RoutedEventHandler PreviewSpaceBarDownRoutedEventHandler =
            PreviewSpaceBarDownEventHandler;

        /// <summary>
        /// A null element throws ArgumentNullException. A null value is allowed and detaches the
        /// handler through the change callback.
        /// </summary>
        public static void SetPreviewSpaceBarDown(FrameworkElement frameworkElement, RoutedEvent value)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement", "Element must not be null");
            }
            frameworkElement.SetValue(PreviewSpaceBarDownProperty, value);
        }

        public static RoutedEvent GetPreviewSpaceBarDown(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement", "Element must not be null");
            }
            return (RoutedEvent)frameworkElement.GetValue(PreviewSpaceBarDownProperty);
        }

        /// <summary>
        /// Resolves the tree item from the original source, taking the source itself or its nearest
        /// TreeViewItem ancestor. If neither exists, it returns without marking the event handled.
        /// </summary>
        private static void PreviewSpaceBarDownEventHandler(object sender, RoutedEventArgs e)
        {
            var treeViewItem = (e.OriginalSource is TreeViewItem)
                                   ? (TreeViewItem)e.OriginalSource
                                   : UiHelper.TryFindParent<TreeViewItem>((DependencyObject)e.OriginalSource);

            if (treeViewItem == null)
            {
                return;
            }

            // Events that aren't KeyEventArgs pass this check, so only key events for keys other
            // than Space are filtered out here.
            var keyDownEventArgs = e as KeyEventArgs;
            if (keyDownEventArgs != null && keyDownEventArgs.Key != Key.Space)
            {
                return;
            }

            // Returns only when both Ctrl and Shift are held, which leaves Ctrl+Shift+Space
            // unhandled for other handlers. Ctrl+Space or Shift+Space alone still reach the
            // toggle.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                return;
            }

            // Items whose DataContext isn't a ConflictEntityViewModel are ignored, and the event
            // stays unhandled.
            ConflictEntityViewModel contextViewModel = treeViewItem.DataContext as ConflictEntityViewModel;
            if (contextViewModel == null)
            {
                return;
            }

            ToggleIsMarkedForImport(contextViewModel);

            // Counts are refreshed through the view model's own lookup, and a null result skips
            // the refresh. The mouse path instead walks up to the TreeView.
            ConflictBrowserViewModel conflictBrowserViewModel = contextViewModel.GetConflictBrowserViewModel();
            conflictBrowserViewModel?.RefreshMarkedForImportCounts();

            // Marked handled only after a matching item was processed, so route handlers that
            // don't request handled events skip it.
            e.Handled = true;
        }

        /// <summary>
        /// Removing the old subscription before adding the new one leaves exactly one subscription
        /// when the property changes from one event to another. The cast assumes the property is
        /// only set on FrameworkElements.
        /// </summary>
        private static void PreviewSpaceBarDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                var frameworkElement = (FrameworkElement)d;
                frameworkElement.RemoveHandler((RoutedEvent)e.OldValue, PreviewSpaceBarDownRoutedEventHandler);
            }
            if (e.NewValue != null)
            {
                var frameworkElement = (FrameworkElement)d;
                frameworkElement.AddHandler((RoutedEvent)e.NewValue, PreviewSpaceBarDownRoutedEventHandler);
            }
        }

        #endregion

        #region PreviewMouseLeftButtonDown

        /// <summary>
        /// Same pattern as the space-bar metadata: null default, with the change callback doing the
        /// subscription.
        /// </summary>
        private static readonly PropertyMetadata PreviewMouseLeftButtonDownMetaData =
            new PropertyMetadata(null, PreviewMouseLeftButtonDownChanged);

        public static readonly DependencyProperty PreviewMouseLeftButtonDownProperty =
            DependencyProperty.RegisterAttached(
                "PreviewMouseLeftButtonDown",
                typeof(RoutedEvent),
                typeof(ConflictTreeHandlers),
                PreviewMouseLeftButtonDownMetaData);

        private static readonly RoutedEventHandler PreviewMouseLeftButtonDownRoutedEventHandler =
            PreviewMouseLeftButtonDownEventHandler;

        public static void SetPreviewMouseLeftButtonDown(FrameworkElement frameworkElement, RoutedEvent value)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement", "Element must not be null");
            }
            frameworkElement.SetValue(PreviewMouseLeftButtonDownProperty, value);
        }

        public static RoutedEvent GetPreviewMouseLeftButtonDown(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement", "Element must not be null");
            }
            return (RoutedEvent)frameworkElement.GetValue(PreviewMouseLeftButtonDownProperty);
        }

        /// <summary>
        /// Handled is set before any check, so the default click selection is suppressed even when
        /// SetSelectionState returns early.
        /// </summary>
        private static void PreviewMouseLeftButtonDownEventHandler(object sender, RoutedEventArgs e)
        {
            // Used to avoid TreeViewItem being selected on click
            e.Handled = true;

            // Even though we avoided TreeView's default behaviour we still want our selection
            SetSelectionState(sender, e);
        }

        /// <summary>
        /// Mirrors PreviewSpaceBarDownChanged: it detaches from the old event and then attaches to
        /// the new one.
        /// </summary>
        private static void PreviewMouseLeftButtonDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                var frameworkElement = (FrameworkElement)d;
                frameworkElement.RemoveHandler((RoutedEvent)e.OldValue, PreviewMouseLeftButtonDownRoutedEventHandler);
            }
            if (e.NewValue != null)
            {
                var frameworkElement = (FrameworkElement)d;
                frameworkElement.AddHandler((RoutedEvent)e.NewValue, PreviewMouseLeftButtonDownRoutedEventHandler);
            }
        }

        /// <summary>
        /// sender is the element that carries the attached property. The IsLoaded check only
        /// applies when that element is a CheckBox, and any other sender goes straight on.
        /// </summary>
        private static void SetSelectionState(object sender, RoutedEventArgs e)
        {
            // Checking if CheckBox is loaded is needed as otherwise this function is also executed after CheckedState is forcefully disabled
            var checkbox = sender as CheckBox;
            if (checkbox?.IsLoaded == false)
            {
                return;
            }

            // The original source must be a FrameworkElement to read its DataContext. A
            // non-matching context becomes null, which ToggleIsMarkedForImport ignores.
            var frameworkElement = e.OriginalSource as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }
            ConflictEntityViewModel contextViewModel = frameworkElement.DataContext as ConflictEntityViewModel;

            ToggleIsMarkedForImport(contextViewModel);
            // Counts are refreshed even when nothing was toggled, for example for a disabled
            // element.
            RefreshSelectionCounts(frameworkElement);
        }

        private static void RefreshSelectionCounts(FrameworkElement frameworkElement)
        {
            // The nearest TreeView ancestor's DataContext is used as the browser view model; any
            // other type skips the refresh.
            TreeView treeView = UiHelper.TryFindParent<TreeView>(frameworkElement);
            ConflictBrowserViewModel conflictBrowserViewModel = treeView.DataContext as ConflictBrowserViewModel;

            if (conflictBrowserViewModel == null)
            {
                return;
            }

            conflictBrowserViewModel.RefreshMarkedForImportCounts();
        }

        /// <summary>
        /// The checks run in order: null and disabled elements stop here before any redirection to
        /// a parent is considered.
        /// </summary>
        private static void ToggleIsMarkedForImport(ConflictEntityViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return;
            }

            if (contextViewModel.IsElementDisabled)
            {
                return;
            }

            // When the service returns a parent, the action applies to that parent instead of the
            // clicked item. For example, clicking a child inside a deleted hierarchy acts on the
            // hierarchy's parent.
            var parentOfTotalOrPartialDeletedHierarchy =
                ConflictSelectionService.GetParentRequestingSelectionOfWholeHierarchy(contextViewModel);
            if (parentOfTotalOrPartialDeletedHierarchy != null)
            {
                contextViewModel = parentOfTotalOrPartialDeletedHierarchy;
            }

            // The item actually acted on, possibly the parent, is selected before being passed to
            // the service.
            contextViewModel.IsSelected = true;
            ConflictSelectionService.SetIsMarkedForImport(contextViewModel);
        }
        #endregion
    }
}
