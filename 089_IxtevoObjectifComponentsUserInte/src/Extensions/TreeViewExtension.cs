/*
 * Adds multi-selection, keyboard navigation, type-ahead search, delete and rename shortcuts,
 * three-state checkbox marking, auto-expansion and scrolling to a WPF TreeView through attached
 * properties. Setting Enabled to true on a TreeView hooks its preview mouse and key events. From
 * there the handlers read the other attached properties of that tree view to choose what to do.
 * Selection is kept in each container's ViewModel data context (IsSelected), not in
 * TreeViewItem.IsSelected, and marking is kept in IsMarkedThreeState. The shift-range anchor lives
 * in a private attached property on the tree view. Every event handler catches its exceptions and
 * reports them to ErrorProvider.Instance instead of letting them escape.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Per-tree-view state is held in attached properties on the TreeView. The one exception is
    /// _initialOffset, which is static and shared by every tree view in the process.
    /// </summary>
    public static class TreeViewExtension
    {
        /// <summary>
        /// Only FirstLevel makes OnTreeViewItemsChanged expand anything. Any other non-None value
        /// still registers the collection handler, but the switch then does nothing for it.
        /// </summary>
        public enum AutoExpandType
        {
            None = 0,
            FirstElement = 1,
            FirstLevel = 2,
            AllLevels = 3
        }

        /// <summary>
        /// Changing this runs EnableChanged, which attaches or detaches all input handlers. Only a
        /// TreeView target has any effect; on other elements the value is stored but ignored.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled",
            typeof(bool),
            typeof(TreeViewExtension),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, EnableChanged));

        /// <summary>
        /// The start of a Shift range selection. Every single-select or toggle replaces it through
        /// UpdateAnchorAndActionItem, and SelectFromAnchorItem fills it lazily when it is still
        /// null.
        /// </summary>
        private static readonly DependencyProperty AnchorItemProperty = DependencyProperty.RegisterAttached(
            "AnchorItem",
            typeof(TreeViewItem),
            typeof(TreeViewExtension),
            new PropertyMetadata(default(TreeViewItem)));

        /// <summary>
        /// Defaults to true. When true, plain arrow-key navigation also single-selects the item
        /// moved to. When false, only keyboard focus moves.
        /// </summary>
        public static readonly DependencyProperty FocusInSyncWithIsSelectedProperty = DependencyProperty.RegisterAttached(
            "FocusInSyncWithIsSelected",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(true));

        /// <summary>
        /// Switches the tree into checkbox mode. Space toggles without Ctrl, Escape and background
        /// clicks no longer deselect, and plain clicks follow the toggle settings. SetIsSelected
        /// and SetIsMarked also skip view models whose IsEnabled property is false.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemContainsCheckBoxProperty = DependencyProperty.RegisterAttached(
            "TreeViewItemContainsCheckBox",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true. When true, Space and plain clicks in checkbox mode toggle selection.
        /// When false with multi-selection, Space toggles the marks (IsMarkedThreeState) of the
        /// selected items instead.
        /// </summary>
        public static readonly DependencyProperty ToggleCheckBoxSelectionOnItemSelectionProperty = DependencyProperty.RegisterAttached(
            "ToggleCheckBoxSelectionOnItemSelection",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(true));

        /// <summary>
        /// Handled by OnAutoExpandChanged, which keeps at most one collection-change subscription
        /// per tree view for as long as the value is not None.
        /// </summary>
        public static readonly DependencyProperty AutoExpandProperty = DependencyProperty.RegisterAttached(
            "AutoExpand",
            typeof(AutoExpandType),
            typeof(TreeViewExtension),
            new PropertyMetadata(AutoExpandType.None, OnAutoExpandChanged));

        /// <summary>
        /// When true, a double-click is left for other handlers. When false (the default), a
        /// double-click toggles the item's expansion.
        /// </summary>
        public static readonly DependencyProperty AllowDoubleClickToSelectProperty = DependencyProperty.RegisterAttached(
            "AllowDoubleClickToSelect",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(false));

        /// <summary>
        /// Back and Delete reach HandleDeleteItems for every enabled tree view, but that method
        /// returns at once unless this is true.
        /// </summary>
        public static readonly DependencyProperty AllowDeleteItemsOnDelKeyPressedProperty = DependencyProperty.RegisterAttached(
            "AllowDeleteItemsOnDelKeyPressed",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true. A plain click on empty tree area clears the visible selection, except
        /// in checkbox mode.
        /// </summary>
        public static readonly DependencyProperty DeselectAllOnBackgroundClickProperty = DependencyProperty.RegisterAttached(
            "DeselectAllOnBackgroundClick",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.RegisterAttached("IsInEditMode", typeof(bool), typeof(TreeViewExtension), new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to true. Clicks on items, expander toggles and Ctrl-clicks then call
        /// ScrollIntoViewHorizontally.
        /// </summary>
        public static readonly DependencyProperty AutoScrollOnClickProperty =
            DependencyProperty.RegisterAttached("AutoScrollOnClick", typeof(bool), typeof(TreeViewExtension), new UIPropertyMetadata(true));

        /// <summary>
        /// Defaults to false. A plain click on an already selected item then keeps the
        /// multi-selection, so it can be dragged, and PreviewMouseUpEventHandler reduces it to that
        /// single item.
        /// </summary>
        public static readonly DependencyProperty SelectionOnMouseDownProperty = DependencyProperty.RegisterAttached(
            "SelectionOnMouseDown",
            typeof(bool),
            typeof(TreeViewExtension),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to true. Gates Ctrl+A, together with ContextMenuExtension's own setting. It
        /// also decides whether Space acts on every selected item or only on the focused one.
        /// </summary>
        public static readonly DependencyProperty MultiSelectionEnabledProperty = DependencyProperty.RegisterAttached(
            "MultiSelectionEnabled",
            typeof(bool),
            typeof(TreeViewExtension),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Read only on mouse-up over a CheckBox, where it is one of four conditions for
        /// select-and-mark-recursively.
        /// </summary>
        public static readonly DependencyProperty BoundToIsMarkedProperty = DependencyProperty.RegisterAttached(
            "BoundToIsMarked",
            typeof(bool),
            typeof(TreeViewExtension),
            new PropertyMetadata(false));

        /// <summary>
        /// Holds the exact delegate subscribed by OnAutoExpandChanged. Unsubscribing needs the same
        /// delegate instance, so it has to be kept per tree view.
        /// </summary>
        private static readonly DependencyProperty ItemsChangedHandlerProperty = DependencyProperty.RegisterAttached(
            "ItemsChangedHandler",
            typeof(NotifyCollectionChangedEventHandler),
            typeof(TreeViewExtension),
            new PropertyMetadata(null));

        /// <summary>
        /// X position of the first item scrolled by ScrollIntoViewHorizontally while this is zero.
        /// All later horizontal scrolls align items relative to it.
        /// </summary>
        private static double _initialOffset;

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static TreeViewItem GetAnchorItem(DependencyObject obj)
        {
            return (TreeViewItem)obj.GetValue(AnchorItemProperty);
        }

        private static void SetAnchorItem(DependencyObject obj, TreeViewItem value)
        {
            obj.SetValue(AnchorItemProperty, value);
        }

        public static bool GetFocusInSyncWithIsSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(FocusInSyncWithIsSelectedProperty);
        }

        public static void SetFocusInSyncWithIsSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(FocusInSyncWithIsSelectedProperty, value);
        }

        public static bool GetTreeViewItemContainsCheckBox(DependencyObject obj)
        {
            return (bool)obj.GetValue(TreeViewItemContainsCheckBoxProperty);
        }

        public static void SetTreeViewItemContainsCheckBox(DependencyObject obj, bool value)
        {
            obj.SetValue(TreeViewItemContainsCheckBoxProperty, value);
        }

        public static bool GetToggleCheckBoxSelectionOnItemSelection(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToggleCheckBoxSelectionOnItemSelectionProperty);
        }

        public static void SetToggleCheckBoxSelectionOnItemSelection(DependencyObject obj, bool value)
        {
            obj.SetValue(ToggleCheckBoxSelectionOnItemSelectionProperty, value);
        }

        public static bool GetAllowDoubleClickToSelect(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDoubleClickToSelectProperty);
        }

        public static void SetAllowDoubleClickToSelect(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDoubleClickToSelectProperty, value);
        }

        public static bool GetAllowDeleteItemsOnDelKeyPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDeleteItemsOnDelKeyPressedProperty);
        }

        public static void SetAllowDeleteItemsOnDelKeyPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDeleteItemsOnDelKeyPressedProperty, value);
        }

        public static bool GetDeselectAllOnBackgroundClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(DeselectAllOnBackgroundClickProperty);
        }

        public static void SetDeselectAllOnBackgroundClick(DependencyObject obj, bool value)
        {
            obj.SetValue(DeselectAllOnBackgroundClickProperty, value);
        }

        public static bool GetIsInEditMode(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsInEditModeProperty);
        }

        public static void SetIsInEditMode(DependencyObject obj, bool value)
        {
            obj.SetValue(IsInEditModeProperty, value);
        }

        public static AutoExpandType GetAutoExpand(DependencyObject obj)
        {
            return (AutoExpandType)obj.GetValue(AutoExpandProperty);
        }

        public static void SetAutoExpand(DependencyObject obj, AutoExpandType value)
        {
            obj.SetValue(AutoExpandProperty, value);
        }

        public static bool GetSelectionOnMouseDown(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectionOnMouseDownProperty);
        }

        public static void SetSelectionOnMouseDown(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectionOnMouseDownProperty, value);
        }

        public static bool GetMultiSelectionEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(MultiSelectionEnabledProperty);
        }

        public static void SetMultiSelectionEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(MultiSelectionEnabledProperty, value);
        }

        public static bool GetBoundToIsMarked(DependencyObject obj)
        {
            return (bool)obj.GetValue(BoundToIsMarkedProperty);
        }

        public static void SetBoundToIsMarked(DependencyObject obj, bool value)
        {
            obj.SetValue(BoundToIsMarkedProperty, value);
        }

        public static bool GetAutoScrollOnClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollOnClickProperty);
        }

        public static void SetAutoScrollOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollOnClickProperty, value);
        }

        /// <summary>
        /// Old handlers are removed before new ones are added, so a false-to-true change leaves
        /// exactly one subscription per event. RemoveHandler matches delegates built from the same
        /// static methods, so fresh delegate instances remove the earlier ones. The handlers are
        /// added without handledEventsToo, so KeyDown and KeyUp only see events that nothing below
        /// the tree view has handled.
        /// </summary>
        private static void EnableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView == null)
            {
                return;
            }

            if ((bool)e.OldValue)
            {
                treeView.RemoveHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(PreviewMouseDownEventHandler));
                treeView.RemoveHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(PreviewMouseUpEventHandler));
                treeView.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(KeyDown));
                treeView.RemoveHandler(UIElement.KeyUpEvent, new KeyEventHandler(KeyUp));
                treeView.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown));
            }

            if ((bool)e.NewValue)
            {
                treeView.AddHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(PreviewMouseDownEventHandler));
                treeView.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(PreviewMouseUpEventHandler));
                treeView.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(KeyDown));
                treeView.AddHandler(UIElement.KeyUpEvent, new KeyEventHandler(KeyUp));
                treeView.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown));
            }
        }

        /// <summary>
        /// Each tree view gets its own collection change handler, which refers to the tree view
        /// weakly. The handler is added only for values other than None.
        /// </summary>
        private static void OnAutoExpandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var treeView = sender as TreeView;

            if (treeView == null)
            {
                return;
            }

            // With no default view there is nothing to subscribe to, so the stored handler is
            // neither removed nor replaced.
            var collectionView = CollectionViewSource.GetDefaultView(treeView.Items);
            if (collectionView == null)
            {
                return;
            }

            // remove handler for oldValue.CollectionChanged
            if ((AutoExpandType)e.OldValue != default(AutoExpandType))
            {
                // A handler is only removed if one was stored. Clearing the property afterwards
                // keeps a stale delegate from being unsubscribed twice.
                var oldHandler = treeView.GetValue(ItemsChangedHandlerProperty) as NotifyCollectionChangedEventHandler;
                if (oldHandler != null)
                {
                    collectionView.CollectionChanged -= oldHandler;
                    treeView.ClearValue(ItemsChangedHandlerProperty);
                }
            }

            // add handler for newValue.CollectionChanged
            if ((AutoExpandType)e.NewValue != default(AutoExpandType))
            {
                // After the tree view has been collected, TryGetTarget fails and the handler does
                // nothing, though it stays subscribed to the view.
                var treeViewReference = new WeakReference<TreeView>(treeView);
                NotifyCollectionChangedEventHandler handler = (s, args) =>
                    {
                        TreeView target;
                        if (treeViewReference.TryGetTarget(out target))
                        {
                            OnTreeViewItemsChanged(target, args);
                        }
                    };
                // The delegate is stored before subscribing so that the next change of AutoExpand
                // can find and remove it.
                treeView.SetValue(ItemsChangedHandlerProperty, handler);
                collectionView.CollectionChanged += handler;
            }
        }

        /// <summary>
        /// Runs on every change of the items view. It returns early for an empty tree and reads
        /// AutoExpand again, because the value may have changed since subscribing. For example,
        /// with three root items where only the second is already expanded, FirstLevel makes
        /// ExpandAll run on the first and third.
        /// </summary>
        private static void OnTreeViewItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                var treeView = sender as TreeView;
                if (treeView == null || treeView.Items.Count == 0)
                {
                    return;
                }

                var autoExpandType = (AutoExpandType)treeView.GetValue(AutoExpandProperty);

                switch (autoExpandType)
                {
                    case AutoExpandType.FirstLevel:
                        // GetTreeViewItems yields only direct children whose containers exist. The
                        // filter is lazy, so IsExpanded is read as each item is reached.
                        var treeViewItems = GetTreeViewItems(treeView).Where(treeViewItem => !treeViewItem.IsExpanded);
                        foreach (var treeViewItem in treeViewItems)
                        {
                            ExpandAll(treeViewItem);
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Runs before KeyDown and the control's own key handling. It first makes sure some item is
        /// current, then routes to edit-mode handling, and otherwise dispatches on the key.
        /// Ctrl+Shift combinations are left untouched.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var treeView = sender as TreeView;
                if (treeView == null || treeView.Items.Count == 0)
                {
                    return;
                }

                // Walks up from the event source to the containing item. This gives null when the
                // key came from the tree view itself, for example while no item has focus.
                var treeViewItem = GetTreeViewItem(e.OriginalSource);
                if (treeViewItem == null)
                {
                    // nothing is selected
                    treeViewItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromIndex(0);
                    // The first root container is selected and the method returns without setting
                    // e.Handled, so this key continues to KeyDown and the control.
                    SetIsSelected(treeViewItem, true);
                    return;
                }

                // While the item is being renamed, HandleEditMode alone decides about the key, so
                // navigation and shortcuts do not disturb the text box.
                if ((bool)treeViewItem.GetValue(TreeViewItemExtension.IsInEditModeProperty))
                {
                    HandleEditMode(e, treeViewItem);
                    return;
                }

                // Both Ctrl and Shift held: the key is left unhandled and nothing here acts on it.
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    return;
                }

                switch (e.Key)
                {
                    case Key.PageUp:
                    case Key.PageDown:
                    case Key.End:
                    case Key.Home:
                        // Marking these handled keeps the tree view's built-in paging and Home/End
                        // navigation from running.
                        e.Handled = true;
                        break;
                    case Key.F2:
                        var viewModel = treeViewItem.DataContext as ViewModel;
                        // Rename mode is entered only for a view model that is not a reference
                        // view model and has write access. Other items ignore F2.
                        if (viewModel != null && !viewModel.IsReferenceViewModel && viewModel.HasWriteAccessKind)
                        {
                            treeViewItem.SetValue(TreeViewItemExtension.IsInEditModeProperty, true);
                        }
                        break;
                    case Key.Back:
                    case Key.Delete:
                        // Back and Delete share one path. HandleDeleteItems returns immediately
                        // unless AllowDeleteItemsOnDelKeyPressed is set.
                        HandleDeleteItems(treeView, treeViewItem);
                        break;
                    case Key.Escape:
                    case Key.Space:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                    case Key.Multiply:
                    case Key.Subtract:
                        HandleNavigationAndSelection(e, treeView, treeViewItem);
                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Works in two phases. First the key decides the target item (moveToItem) and may toggle,
        /// expand or collapse on the way. Then the modifier state decides what happens to that
        /// target: Ctrl only focuses it, Shift selects the range from the anchor, and no modifier
        /// single-selects it if FocusInSyncWithIsSelected. The result is true only on the Escape
        /// path that leaves e.Handled false. Every other path marks the event handled.
        /// </summary>
        private static bool HandleNavigationAndSelection(KeyEventArgs e, TreeView treeView, TreeViewItem treeViewItem)
        {
            TreeViewItem moveToItem = null;

            switch (e.Key)
            {
                case Key.Space:
                    // Space acts only with Ctrl alone or in checkbox mode. Otherwise moveToItem
                    // stays null, nothing changes, and the key is still marked handled further
                    // down.
                    if (Keyboard.Modifiers == ModifierKeys.Control || (bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
                    {
                        // if multiple items are selected toggle all items
                        if ((bool)treeView.GetValue(MultiSelectionEnabledProperty))
                        {
                            var selectedItems = GetSelectedTreeViewItems(treeView);

                            // In marking mode with one selected item, that item and its visible
                            // descendants flip together and the parents are updated. With several
                            // selected items, each flips alone, without its descendants. For
                            // example, an unmarked selected A with expanded children B and C ends
                            // with A, B and C all marked true.
                            if (!(bool)treeView.GetValue(ToggleCheckBoxSelectionOnItemSelectionProperty))
                            {
                                if (selectedItems.Count() == 1)
                                {
                                    foreach (var selectedItem in selectedItems)
                                    {
                                        ToggleItemIsMarkedRecursive(selectedItem);
                                        UpdateIsMarkedOnParent(selectedItem);
                                    }
                                }
                                else
                                {
                                    foreach (var selectedItem in selectedItems)
                                    {
                                        ToggleItemIsMarked(selectedItem);
                                        UpdateIsMarkedOnParent(selectedItem);
                                    }
                                }
                            }
                            else
                            {
                                // Each item in this list is currently selected, so toggling each
                                // one clears the whole selection.
                                foreach (var selectedItem in selectedItems)
                                {
                                    ToggleItemSelection(treeView, selectedItem);
                                }
                            }
                        }
                        else
                        {
                            // Without multi-selection only the focused item is toggled, even if
                            // others are selected.
                            ToggleItemSelection(treeView, treeViewItem);
                        }
                    }

                    break;
                case Key.Escape:
                    // Escape acts only with no modifiers and outside checkbox mode. Otherwise
                    // moveToItem stays null and the key is swallowed.
                    if (Keyboard.Modifiers == ModifierKeys.None && !(bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
                    {
                        var selectedItems = GetSelectedTreeViewItems(treeView);

                        // With more than one selected item, everything is cleared and the focused
                        // item becomes the target. Since no modifier is held, it ends up as the
                        // only selected item when FocusInSyncWithIsSelected is true. For example,
                        // three selected items and Esc leave just the focused one selected.
                        if (selectedItems.Count > 1)
                        {
                            DeselectAllVisibleSubItems(treeView);
                            moveToItem = treeViewItem;
                        }
                        else
                        {
                            // With at most one selected item, the method returns before the focus
                            // and scroll phase and leaves the event unhandled, so Escape passes
                            // on.
                            e.Handled = false;

                            // In this case, TreeView undo has to be called, because the user just wants to cancel undo with Esc Key
                            return true;
                        }
                    }

                    break;
                case Key.Up:
                    // GetPreviousItem moves in visual order and may land in the deepest visible
                    // descendant of the previous sibling. It gives null at the first root item.
                    moveToItem = GetPreviousItem(treeViewItem);
                    break;
                case Key.Down:
                    moveToItem = GetNextItem(treeViewItem, false);
                    break;
                case Key.Left:

                    // Left on an expanded item with children collapses it and stays put.
                    // HandleExpansion also deselects its descendants outside checkbox mode.
                    // Otherwise the target is the parent item, which is null for a root item.
                    if (treeViewItem.IsExpanded && treeViewItem.Items.Count > 0)
                    {
                        HandleExpansion(treeView, treeViewItem);
                        moveToItem = treeViewItem;
                    }
                    else
                    {
                        moveToItem = UiHelper.TryFindParent<TreeViewItem>(treeViewItem);
                    }

                    break;
                case Key.Right:
                case Key.Add:
                    // Right on an item without children does nothing. A collapsed item is
                    // expanded, and an already expanded one moves to its first child through
                    // GetNextItem.
                    if (treeViewItem.Items.Count > 0)
                    {
                        if (!treeViewItem.IsExpanded)
                        {
                            HandleExpansion(treeView, treeViewItem);
                            moveToItem = treeViewItem;
                        }
                        else
                        {
                            moveToItem = GetNextItem(treeViewItem, false);
                        }
                    }

                    break;
                case Key.Multiply:
                    try
                    {
                        ExpandAll(treeViewItem);
                    }
                    catch (Exception)
                    {
                        // Control Range error from framework (under investigation)
                    }

                    moveToItem = treeViewItem;
                    break;
                case Key.Subtract:
                    try
                    {
                        CollapseAll(treeViewItem);
                    }
                    catch (Exception)
                    {
                        // Control Range error from framework (under investigation)
                    }

                    moveToItem = treeViewItem;
                    break;
                case Key.Prior:
                    break;
                case Key.Next:
                    break;
                case Key.End:
                    break;
                case Key.Home:
                    break;
                case Key.Separator:
                    break;
            }

            // Only exact modifier states match. Combinations such as Ctrl+Alt fall through, so the
            // target gets neither focus nor selection, though it is still scrolled to.
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Control:
                    moveToItem?.Focus();
                    break;
                case ModifierKeys.Shift:
                    if (moveToItem != null)
                    {
                        // Passing true deselects every visible item outside the anchor-to-target
                        // range.
                        SelectFromAnchorItem(treeView, moveToItem, true);
                        moveToItem.Focus();
                    }

                    break;
                case ModifierKeys.None:
                    if (moveToItem != null)
                    {
                        if ((bool)treeView.GetValue(FocusInSyncWithIsSelectedProperty))
                        {
                            SelectSingleItem(treeView, moveToItem);
                        }

                        moveToItem.Focus();
                    }

                    break;
            }

            // Only the horizontal offset is changed, so vertical scrolling is left to the control.
            if (moveToItem != null)
            {
                // force maintain y pos
                ScrollIntoViewHorizontally(treeView, moveToItem);
            }

            e.Handled = true;

            return false;
        }

        /// <summary>
        /// Deletion works on the selection as seen from the top-most view model of the item under
        /// focus, not only on the item itself. It filters out some entity types, asks for
        /// confirmation with up to ten item names, and on Yes runs the DeleteElements operation
        /// with the application view model as target.
        /// </summary>
        private static void HandleDeleteItems(TreeView treeView, TreeViewItem treeViewItem)
        {
            if (!(bool)treeView.GetValue(AllowDeleteItemsOnDelKeyPressedProperty))
            {
                return;
            }

            List<ViewModel> selectedChildren = null;
            // The header, not the DataContext, supplies the view model. If the header is not a
            // ViewModel, selectedChildren stays null through the filter below and the method
            // returns.
            var viewModel = treeViewItem.Header as ViewModel;
            if (viewModel != null)
            {
                selectedChildren = viewModel.TopMostViewModel.GetSelectedChildren(true).ToList();
            }

            // Items without an EntityId are dropped, as are items whose entity type id is the
            // Project or Organization entity type. They are never offered for deletion.
            selectedChildren = selectedChildren?.Where(
                vm =>
                    vm != null && vm.EntityId != null && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"
                    && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization").ToList();

            // Deletion is all or nothing. For example, with three selected items where one lacks
            // delete access, no dialog appears and nothing is deleted.
            if (selectedChildren == null || !selectedChildren.Any() || selectedChildren.Any(elem => !elem.HasDeleteAccessKind))
            {
                return;
            }

            string caption, message;
            if (selectedChildren.Count() > 1)
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                // The localized multi-target text receives the number of items as its first format
                // argument. The name list is appended after an empty line.
                message = string.Format(LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_MultiTarget"), selectedChildren.Count());

                var itemNames = GetItemNames(selectedChildren);
                if (!string.IsNullOrEmpty(itemNames))
                {
                    message += Environment.NewLine;
                    message += Environment.NewLine;
                    message += itemNames;
                }
            }
            else
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                message = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Content_SingleTarget");

                // The list is known to be non-empty and free of nulls here. GetItemName may still
                // return null, and in that case no name line is added.
                var itemName = GetItemName(selectedChildren.FirstOrDefault());
                if (!string.IsNullOrEmpty(itemName))
                {
                    message += Environment.NewLine;
                    message += Environment.NewLine;
                    message += itemName;
                }
            }

            var result = ViewModelService.ViewService.ConfirmOrCancel(message, caption);

            // Any answer other than DialogResult.Yes, including cancel, leaves the items
            // untouched.
            if (result == DialogResult.Yes)
            {
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService",
                    "DeleteElements",
                    ApplicationService.Application.ToViewModel(),
                    selectedChildren,
                    Enumerable.Empty<ViewModel>());
            }
        }

        /// <summary>
        /// Falls back through several sources. First the quoted name from TryGetName, then the
        /// quoted element name. If there is no EntityId or no StereoTypeId, the result is null.
        /// Otherwise it uses the localized entity type id, unless that text is empty or starts with
        /// "@", and finally the stereotype name cached by the workspace menu. Type names are
        /// returned without quotes.
        /// </summary>
        private static string GetItemName(ViewModel item)
        {
            var name = item.TryGetName();
            if (!string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.TryGetElementName(out name) && !string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.EntityId == null || item.EntityId.StereoTypeId == null)
            {
                return null;
            }

            var localized = LocalizationService.Localize(item.EntityId.EntityTypeId);
            if (!string.IsNullOrEmpty(localized) && !localized.StartsWith("@"))
            {
                return localized;
            }

            return ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(item.EntityId.StereoTypeId);
        }

        /// <summary>
        /// Names are taken from GetItemName, empty ones are dropped, and each remaining one gets a
        /// bullet. The list is cut to maxCount and gets a trailing "[…]" when there are more names
        /// than that, or when some items had no name. For example, twelve named items give ten
        /// bullets plus "[…]", and four items with one nameless give three bullets plus "[…]".
        /// </summary>
        private static string GetItemNames(IEnumerable<ViewModel> items, int maxCount = 10)
        {
            var nameList =
                items.Select(GetItemName)
                    .Where(name => !string.IsNullOrEmpty(name))
                    .Select(PrependDot)
                    .ToList();

            if (nameList.Count() > maxCount || items.Count() > nameList.Count())
            {
                nameList = nameList.Take(maxCount).ToList();
                nameList.Add("[…]");
            }

            return string.Join(Environment.NewLine, nameList);
        }

        private static string QuotedString(string name)
        {
            return String.Join(String.Empty, "\"", name, "\"");
        }

        private static string PrependDot(string name)
        {
            return String.Join(String.Empty, "• ", name);
        }

        /// <summary>
        /// Called from OnPreviewKeyDown while an item is being renamed. The numeric-keypad
        /// Multiply, Add and Subtract keys are swallowed. Escape leaves edit mode without renaming.
        /// Return validates the text and runs the RenameElement operation. Any other key is left
        /// unhandled so it reaches the text box.
        /// </summary>
        private static void HandleEditMode(KeyEventArgs e, TreeViewItem treeViewItem)
        {
            switch (e.Key)
            {
                case Key.Multiply:
                case Key.Add:
                case Key.Subtract:
                    e.Handled = true;
                    return;
                case Key.Escape:
                    // After leaving edit mode and refocusing the item, the case falls through to
                    // e.Handled = false, so Escape continues to other handlers.
                    treeViewItem.SetValue(TreeViewItemExtension.IsInEditModeProperty, false);
                    treeViewItem.Focus();
                    break;
                case Key.Return:
                    // Nothing is renamed if no TextBox is found in the item or the header is not a
                    // ViewModel. The finally block still ends edit mode.
                    var textBox = UiHelper.FindVisualChild<TextBox>(treeViewItem);
                    var viewModel = treeViewItem.Header as ViewModel;
                    try
                    {
                        if (textBox != null && viewModel != null)
                        {
                            var renameElementViewModel = new RenameElementViewModel();
                            // The rename view model is initialised from the entity and its owner
                            // before the typed text is assigned, and IsValid is checked after that
                            // assignment.
                            renameElementViewModel.Init(viewModel.EntityId, viewModel.OwnerEntityId);

                            renameElementViewModel.ElementName = textBox.Text;
                            if (!renameElementViewModel.IsValid)
                            {
                                // An invalid name throws. The finally block still leaves edit mode
                                // and marks the key handled. The exception then reaches
                                // OnPreviewKeyDown, which reports it to ErrorProvider.
                                throw new Exception(LocalizationService.Localize("RenameElement_Exception_EnterValidName"));
                            }

                            // The header view model is the target of the operation, and the rename
                            // view model carries the new name.
                            ViewModelService.ExecuteOperation(
                                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenameElementService",
                                "RenameElement",
                                (ViewModel)treeViewItem.Header,
                                renameElementViewModel,
                                Enumerable.Empty<ViewModel>());
                        }
                    }
                    finally
                    {
                        treeViewItem.SetValue(TreeViewItemExtension.IsInEditModeProperty, false);
                        treeViewItem.Focus();
                        e.Handled = true;
                    }

                    return;
            }

            e.Handled = false;
        }

        /// <summary>
        /// Sees key-down events that nothing earlier marked handled. Ctrl+A extends the selection.
        /// Letter and digit keys jump to the next visible item whose text starts with the key's
        /// name, working from the last selected item.
        /// </summary>
        private static void KeyDown(object sender, KeyEventArgs e)
        {
            TreeView treeView;
            try
            {
                treeView = sender as TreeView;
                if (treeView == null)
                {
                    return;
                }

                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    if (e.Key == Key.A)
                    {
                        // Both this extension's and ContextMenuExtension's multi-selection
                        // settings must be on. Otherwise Ctrl+A is left unhandled.
                        if (!(bool)treeView.GetValue(MultiSelectionEnabledProperty) || !ContextMenuExtension.GetMultiSelectionEnabled(treeView))
                        {
                            return;
                        }

                        var selectedItems = GetSelectedTreeViewItems(treeView);

                        if (selectedItems.Count == 0)
                        {
                            // select all on first level
                            SelectAllChildItems(treeView);
                        }
                        else
                        {
                            // select all inside the parent element of the selected element.
                            foreach (TreeViewItem item in selectedItems)
                            {
                                // For each selected item, every visible item under its containing
                                // item or tree view is selected. For example, with B selected
                                // under A, and A holding B and an expanded C with child D, this
                                // selects B, C and D. The items above A are left as they are.
                                SelectAllChildItems(GetTreeViewItemParent(item));
                            }
                        }

                        e.Handled = true;
                    }
                }
                else if (IsKeyAChar(e.Key) || IsKeyADigit(e.Key))
                {
                    try
                    {
                        // The search runs through the application dispatcher's BeginInvoke rather
                        // than synchronously inside this handler.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            () =>
                                {
                                    // The search starts after the last selected visible item. If
                                    // nothing is selected, it starts at the first root container,
                                    // and with no container at all it does nothing.
                                    var treeViewItem =
                                        GetSelectedTreeViewItems(treeView).LastOrDefault() ?? treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                                    if (treeViewItem == null)
                                    {
                                        return;
                                    }

                                    if ((bool)treeViewItem.GetValue(TreeViewItemExtension.IsInEditModeProperty))
                                    {
                                        // do not handle the key stroke if the client is currently renaming an item
                                        return;
                                    }

                                    var viewModel = treeViewItem.DataContext as ViewModel;
                                    if (viewModel == null)
                                    {
                                        return;
                                    }

                                    // The starting item's Id marks where the search has gone full
                                    // circle, so the loop ends after one pass even when nothing
                                    // matches.
                                    var id = viewModel.Id;
                                    var found = false;
                                    do
                                    {
                                        TreeViewItem nextTreeViewItem;
                                        // Shift searches backwards and wraps from the first item
                                        // to the last root container. Without Shift it searches
                                        // forwards and wraps from the end to the first root
                                        // container.
                                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                                        {
                                            nextTreeViewItem = GetPreviousItem(treeViewItem)
                                                               ?? treeView.ItemContainerGenerator.ContainerFromIndex(treeView.Items.Count - 1) as TreeViewItem;
                                        }
                                        else
                                        {
                                            nextTreeViewItem = GetNextItem(treeViewItem, false) ?? treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                                        }

                                        if (nextTreeViewItem != null)
                                        {
                                            var textBlock = UiHelper.FindVisualChild<TextBlock>(nextTreeViewItem);
                                            viewModel = nextTreeViewItem.DataContext as ViewModel;
                                            // The first TextBlock inside the container is compared
                                            // case-insensitively with the key's enum name. For
                                            // example, Key.A matches an item whose text starts
                                            // with "a" or "A".
                                            if (textBlock != null && textBlock.Text != null && textBlock.Text.ToLower().StartsWith(e.Key.ToString().ToLower()))
                                            {
                                                SelectSingleItem(treeView, nextTreeViewItem);
                                                nextTreeViewItem.Focus();
                                                ScrollIntoViewHorizontally(treeView, nextTreeViewItem);
                                                found = true;
                                            }
                                        }

                                        treeViewItem = nextTreeViewItem;
                                    }
                                    while (!found && viewModel != null && viewModel.Id != id);
                                }, null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// The context-menu key is handled on key-up. With several items selected, an aggregated
        /// menu for all of them is built. Otherwise the focused item's own menu opens at a relative
        /// point.
        /// </summary>
        private static void KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                var treeView = sender as TreeView;

                if (treeView == null)
                {
                    return;
                }

                var treeViewItem = GetTreeViewItem(e.OriginalSource);

                if (e.Key == Key.Apps)
                {
                    if (AreMultipleItemsSelected(treeView))
                    {
                        ContextMenuExtension.CreateAggregatedContextMenu(treeViewItem, treeView, GetSelectedTreeViewItems(treeView));

                        e.Handled = true;
                    }
                    else if (treeViewItem != null)
                    {
                        ContextMenuExtension.InvokeContextMenu(treeView, treeViewItem, PlacementMode.RelativePoint);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Decides selection and expansion on mouse-down for the left and right buttons only.
        /// Clicks in the tool bar presenter and on check boxes are left alone. An expander toggle
        /// is handled here. Clicks on empty space may clear the selection. Clicks on items select
        /// according to modifiers, button, click count and the checkbox settings.
        /// </summary>
        private static void PreviewMouseDownEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var treeView = sender as TreeView;
                if (treeView == null)
                {
                    return;
                }

                if (ClickOccuredInToolbar(e.OriginalSource))
                {
                    return;
                }

                var treeViewItem = GetTreeViewItem(e.OriginalSource);

                switch (e.ChangedButton)
                {
                    case MouseButton.Left:
                    case MouseButton.Right:
                        var togglePart = UiHelper.TryFindParent<ToggleButton>((DependencyObject)e.OriginalSource);
                        // A CheckBox is itself a ToggleButton. Returning here lets the checkbox
                        // handle the click, and PreviewMouseUpEventHandler handles it later.
                        if (togglePart is CheckBox)
                        {
                            return;
                        }

                        // For the expander toggle, HandleExpansion does the work and the event is
                        // marked handled, so the click does not also reach the toggle button.
                        if (togglePart != null)
                        {
                            HandleExpansion(treeView, treeViewItem);
                            treeViewItem.Focus();
                            if (GetAutoScrollOnClick(treeView))
                            {
                                ScrollIntoViewHorizontally(treeView, treeViewItem);
                            }

                            e.Handled = true;
                        }
                        else if (treeViewItem == null)
                        {
                            // Background clicks clear the selection only when
                            // DeselectAllOnBackgroundClick is on and the tree is not in checkbox
                            // mode.
                            if (!(bool)treeView.GetValue(DeselectAllOnBackgroundClickProperty) || (bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
                            {
                                return;
                            }

                            if (UiHelper.TryFindParent<ScrollViewer>((DependencyObject)e.OriginalSource) != null)
                            {
                                return;
                            }

                            if (UiHelper.TryFindParent<ScrollBar>((DependencyObject)e.OriginalSource) != null)
                            {
                                return;
                            }

                            // Holding Ctrl or Shift keeps the current selection on a background
                            // click.
                            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0)
                            {
                                DeselectAllVisibleSubItems(treeView);
                                treeView.Focus();
                            }
                        }
                        else
                        {
                            if (e.ChangedButton == MouseButton.Right)
                            {
                                // Mimic windows behavior of right mouse handling:
                                // do not change selection when the mouse button is pressed while shift or control+shift is used
                                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift))
                                {
                                    // With Ctrl, an unselected item is added to the selection and
                                    // becomes the anchor. With Shift, an unselected item becomes
                                    // the only selection. With no modifier, an unselected item
                                    // becomes the only selection outside checkbox mode. In every
                                    // case an item that is already selected keeps the selection as
                                    // it is.
                                    switch (Keyboard.Modifiers)
                                    {
                                        case ModifierKeys.Control:
                                            if (!GetIsSelected(treeViewItem))
                                            {
                                                SetIsSelected(treeViewItem, true);
                                                UpdateAnchorAndActionItem(treeView, treeViewItem);
                                            }

                                            break;
                                        case ModifierKeys.Shift:
                                            if (!GetIsSelected(treeViewItem))
                                            {
                                                SelectSingleItem(treeView, treeViewItem);
                                            }

                                            break;
                                        case ModifierKeys.None:
                                            if (!GetIsSelected(treeViewItem) && !(bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
                                            {
                                                SelectSingleItem(treeView, treeViewItem);
                                            }

                                            break;
                                    }

                                    // If the right-click leaves several items selected, the
                                    // aggregated menu is built and the event handled. Otherwise
                                    // the item's own context menu opens normally.
                                    if (AreMultipleItemsSelected(treeView))
                                    {
                                        ContextMenuExtension.CreateAggregatedContextMenu(treeViewItem, treeView, GetSelectedTreeViewItems(treeView));

                                        e.Handled = true;
                                    }
                                    // else do not handle here, the item's default context menu will be
                                    // used, which should shows "New" actions in cases, where no context
                                    // menu contribution is available
                                }
                            }
                            else if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift))
                            {
                                // It is not allowed to select multiple items if the item is in edit mode
                                if ((bool)treeViewItem.GetValue(TreeViewItemExtension.IsInEditModeProperty))
                                {
                                    return;
                                }

                                // With a second click, expansion toggles unless
                                // AllowDoubleClickToSelect is set. In that case the method returns
                                // early and neither focuses nor scrolls.
                                if (e.ClickCount > 1)
                                {
                                    if ((bool)treeView.GetValue(AllowDoubleClickToSelectProperty))
                                    {
                                        return;
                                    }

                                    HandleExpansion(treeView, treeViewItem);

                                    e.Handled = true;
                                }
                                else
                                {
                                    switch (Keyboard.Modifiers)
                                    {
                                        case ModifierKeys.None:
                                            if (!(bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
                                            {
                                                // selection on mouse down setting does not impact the selection when
                                                // the current mouse down selected item is already selected,
                                                // i.e. when dragging and dropping a multi-item seletion.
                                                if (GetSelectionOnMouseDown(treeView) || !GetSelectedTreeViewItems(treeView).Contains(treeViewItem))
                                                {
                                                    SelectSingleItem(treeView, treeViewItem);
                                                }
                                            }
                                            else
                                            {
                                                // In checkbox mode there are three cases. Marking
                                                // mode with multi-selection replaces the selection
                                                // with this item. Toggle mode flips this item's
                                                // selection. Otherwise only the anchor moves.
                                                if (!(bool)treeView.GetValue(ToggleCheckBoxSelectionOnItemSelectionProperty) && (bool)treeView.GetValue(MultiSelectionEnabledProperty))
                                                {
                                                    DeselectAllVisibleSubItems(treeView);
                                                    SelectSingleItem(treeView, treeViewItem);
                                                }
                                                else if ((bool)treeView.GetValue(ToggleCheckBoxSelectionOnItemSelectionProperty))
                                                {
                                                    ToggleItemSelection(treeView, treeViewItem);
                                                }
                                                else
                                                {
                                                    UpdateAnchorAndActionItem(treeView, treeViewItem);
                                                }
                                            }

                                            break;
                                        case ModifierKeys.Shift:
                                            // Shift-click selects the visible range between the
                                            // anchor and this item and deselects everything else.
                                            // Ctrl-click changes nothing here and is handled on
                                            // mouse-up.
                                            SelectFromAnchorItem(treeView, treeViewItem, true);
                                            break;
                                    }
                                }

                                // this call should by default 'focus' all treeviewitems, but this didn't always work
                                treeViewItem.Focus();

                                if (GetAutoScrollOnClick(treeView))
                                {
                                    ScrollIntoViewHorizontally(treeView, treeViewItem);
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Completes left-button clicks on mouse-up. A checkbox click in marking mode with
        /// BoundToIsMarked selects the item and toggles marks down its visible subtree and up its
        /// parents. A plain click on an item that is part of the selection narrows the selection to
        /// it. Ctrl-click toggles the item's selection.
        /// </summary>
        private static void PreviewMouseUpEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var treeView = sender as TreeView;
                var treeViewItem = GetTreeViewItem(e.OriginalSource);

                if (treeViewItem == null)
                {
                    return;
                }

                switch (e.ChangedButton)
                {
                    case MouseButton.Left:
                        switch (Keyboard.Modifiers)
                        {
                            case ModifierKeys.None:
                                // The element was not selected on MouseDown because multiple elements were selected => select capable element
                                if (e.OriginalSource is CheckBox)
                                {
                                    if (treeView != null && (bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty)
                                        && !(bool)treeView.GetValue(ToggleCheckBoxSelectionOnItemSelectionProperty) && (bool)treeView.GetValue(MultiSelectionEnabledProperty)
                                        && (bool)treeView.GetValue(BoundToIsMarkedProperty))
                                    {
                                        SelectSingleItem(treeView, treeViewItem);
                                        ToggleItemIsMarkedRecursive(treeViewItem);
                                        UpdateIsMarkedOnParent(treeViewItem);

                                        e.Handled = true;
                                    }
                                }
                                else if (treeView != null && !(bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty)
                                         && GetSelectedTreeViewItems(treeView).Contains(treeViewItem))
                                {
                                    // if an item is clicked on and was part of a selection before, than clicking on it must result in
                                    // selecting this item alone, this happens in MouseUp if it's the item with the mouse down previously
                                    SelectSingleItem(treeView, treeViewItem);
                                }

                                break;
                            case ModifierKeys.Control:
                                ToggleItemSelection(treeView, treeViewItem);
                                treeViewItem.Focus();
                                if (GetAutoScrollOnClick(treeView))
                                {
                                    ScrollIntoViewHorizontally(treeView, treeViewItem);
                                }

                                e.Handled = true;
                                break;
                        }

                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Toggles expansion. Collapsing first clears the selection of descendants, except in
        /// checkbox mode, so that no hidden item stays selected. If the toggle throws while
        /// expanding, the item is set back to collapsed and the exception is swallowed. If it
        /// throws while collapsing, nothing is reset.
        /// </summary>
        private static void HandleExpansion(TreeView treeView, TreeViewItem treeViewItem)
        {
            var resetExpansion = treeViewItem.IsExpanded;
            try
            {
                if (treeViewItem.IsExpanded)
                {
                    if (!(bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
                    {
                        DeselectAllVisibleSubItems(treeViewItem);
                    }

                    treeViewItem.IsExpanded = false;
                }
                else
                {
                    treeViewItem.IsExpanded = true;
                }
            }
            catch (Exception)
            {
                if (!resetExpansion)
                {
                    treeViewItem.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Selects the visible items from the anchor to actionItem in visual order, whichever of
        /// the two comes first. With clearCurrent true, all other visible items are deselected.
        /// When there is no anchor, the last selected visible item is used, or else the fourth
        /// visible item. With fewer than four visible items and none selected, nothing happens.
        /// </summary>
        private static void SelectFromAnchorItem(TreeView treeView, TreeViewItem actionItem, bool clearCurrent)
        {
            if (GetAnchorItem(treeView) == null)
            {
                var selectedTreeViewItems = GetSelectedTreeViewItems(treeView);
                SetAnchorItem(
                    treeView,
                    selectedTreeViewItems.Count > 0 ? selectedTreeViewItems[selectedTreeViewItems.Count - 1] : GetExpandedTreeViewItems(treeView).Skip(3).FirstOrDefault());
                if (GetAnchorItem(treeView) == null)
                {
                    return;
                }
            }

            var anchorItem = GetAnchorItem(treeView);
            var treeViewItems = GetExpandedTreeViewItems(treeView);
            var insideSelectedBounds = false;
            foreach (var treeViewItem in treeViewItems)
            {
                // The flag flips at each bound, and the bounds themselves are always selected. For
                // example, with visible A, B, C, D and E, anchor B and action D, A is cleared, B,
                // C and D are selected, and E is cleared.
                var outerMultiSelectionBound = Equals(treeViewItem, anchorItem) || Equals(treeViewItem, actionItem);
                if (outerMultiSelectionBound)
                {
                    insideSelectedBounds = !insideSelectedBounds;
                }

                // When the anchor and the action are the same item, the flag would otherwise stay
                // on after it. Resetting it makes that item the whole range.
                if (Equals(treeViewItem, anchorItem) && Equals(treeViewItem, actionItem))
                {
                    insideSelectedBounds = false;
                }

                if (insideSelectedBounds || outerMultiSelectionBound)
                {
                    SetIsSelected(treeViewItem, true);
                }
                else if (clearCurrent)
                {
                    SetIsSelected(treeViewItem, false);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Only items in expanded branches are set. Selected view models inside collapsed branches
        /// keep their state. The chosen item then becomes the new anchor.
        /// </summary>
        private static void SelectSingleItem(TreeView treeView, TreeViewItem item)
        {
            var treeViewItems = GetExpandedTreeViewItems(treeView);
            foreach (var treeViewItem in treeViewItems)
            {
                SetIsSelected(treeViewItem, Equals(treeViewItem, item));
            }

            UpdateAnchorAndActionItem(treeView, item);
        }

        private static void SetIsSelected(TreeViewItem item, bool isSelected)
        {
            // The owning tree view is found through the visual parents. An item that is not under
            // a TreeView is left unchanged.
            var treeView = UiHelper.TryFindParent<TreeView>(item);
            if (treeView == null)
            {
                return;
            }

            SetIsSelected(treeView, item, isSelected);
        }

        /// <summary>
        /// Only the view model's IsSelected is written. In checkbox mode, a view model with a bool
        /// IsEnabled property that is false keeps its current state. Containers whose DataContext
        /// is not a ViewModel are ignored.
        /// </summary>
        private static void SetIsSelected(TreeView treeView, TreeViewItem item, bool isSelected)
        {
            var viewModel = item.DataContext as ViewModel;

            if ((bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
            {
                if (viewModel != null)
                {
                    var property = viewModel.GetType().GetProperty("IsEnabled");
                    if (property != default(PropertyInfo) && !(bool)property.GetValue(viewModel, null))
                    {
                        return;
                    }
                }
            }

            if (viewModel != null)
            {
                viewModel.IsSelected = isSelected;
            }
        }

        private static void SetIsMarked(TreeViewItem item, bool? isMarked)
        {
            var treeView = UiHelper.TryFindParent<TreeView>(item);
            if (treeView == null)
            {
                return;
            }

            SetIsMarked(treeView, item, isMarked);
        }

        /// <summary>
        /// A disabled checkbox, a missing view model, or a false IsEnabled in checkbox mode leaves
        /// the mark as it is. A null isMarked is stored as the third state of IsMarkedThreeState.
        /// </summary>
        private static void SetIsMarked(TreeView treeView, TreeViewItem item, bool? isMarked)
        {
            if (IsCheckBoxDisabled(item))
            {
                return;
            }

            var viewModel = item.DataContext as ViewModel;

            if (viewModel == null)
            {
                return;
            }

            if ((bool)treeView.GetValue(TreeViewItemContainsCheckBoxProperty))
            {
                if (viewModel != null)
                {
                    var property = viewModel.GetType().GetProperty("IsEnabled");
                    if (property != default(PropertyInfo) && !(bool)property.GetValue(viewModel, null))
                    {
                        return;
                    }
                }
            }

            viewModel.IsMarkedThreeState = isMarked;
        }

        /// <summary>
        /// An item with no CheckBox counts as enabled. Only a CheckBox that is present and disabled
        /// blocks marking.
        /// </summary>
        private static bool IsCheckBoxDisabled(TreeViewItem item)
        {
            var checkBox = UiHelper.FindChild<CheckBox>(item);

            return (checkBox != null) && !checkBox.IsEnabled;
        }

        /// <summary>
        /// Selection lives in the view model. The container's own IsSelected is reset to false so
        /// the built-in TreeView selection stays cleared on it. The toggled item becomes the
        /// anchor.
        /// </summary>
        private static void ToggleItemSelection(DependencyObject treeView, TreeViewItem item)
        {
            SetIsSelected(item, !GetIsSelected(item));
            item.IsSelected = false;
            UpdateAnchorAndActionItem(treeView, item);
        }

        private static void ToggleItemIsMarked(TreeViewItem treeViewItem)
        {
            // An indeterminate item reads as unmarked, so toggling it marks it true.
            SetIsMarked(treeViewItem, !GetIsMarked(treeViewItem));
        }

        private static void ToggleItemIsMarkedRecursive(TreeViewItem treeViewItem)
        {
            ToggleItemIsMarkedRecursive(new List<TreeViewItem> { treeViewItem });
        }

        /// <summary>
        /// Each listed item is toggled, and its visible descendants are then set to the item's new
        /// state rather than toggled one by one. For example, an unmarked parent with a marked
        /// child ends with both marked.
        /// </summary>
        private static void ToggleItemIsMarkedRecursive(IEnumerable<TreeViewItem> treeViewItems)
        {
            foreach (var treeViewItem in treeViewItems)
            {
                var checkedState = !GetIsMarked(treeViewItem);
                SetIsMarked(treeViewItem, checkedState);
                var children = GetExpandedTreeViewItems(treeViewItem);
                if (children.Any())
                {
                    SetIsMarkedRecursive(children, checkedState);
                }
            }
        }

        private static void ToggleItemIsMarkedRecursive(TreeViewItem treeViewItem, bool checkedState)
        {
            SetIsMarkedRecursive(new List<TreeViewItem> { treeViewItem }, checkedState);
        }

        private static void SetIsMarkedRecursive(IEnumerable<TreeViewItem> treeViewItems, bool checkedState)
        {
            foreach (var treeviewItem in treeViewItems)
            {
                SetIsMarked(treeviewItem, checkedState);
                var children = GetExpandedTreeViewItems(treeviewItem);
                if (children.Any())
                {
                    SetIsMarkedRecursive(children, checkedState);
                }
            }
        }

        /// <summary>
        /// Recomputes each ancestor's mark from its realized direct children and walks up to the
        /// root. The walk stops at the first item, start or ancestor, whose checkbox is disabled.
        /// Example: children marked true, false and true give 2 checked, 0 null and 3 in total,
        /// which is inconsistent, so the parent becomes null. All false gives false, and all true
        /// gives true.
        /// </summary>
        private static void UpdateIsMarkedOnParent(TreeViewItem treeViewItem)
        {
            if (IsCheckBoxDisabled(treeViewItem))
            {
                return;
            }

            var parent = UiHelper.TryFindParent<TreeViewItem>(treeViewItem);
            if (parent == null)
            {
                return;
            }

            var siblings = GetTreeViewItems(parent).ToList();
            var totalItems = siblings.Count();
            var checkedItemsCount = siblings.Count(item => GetIsMarked(item));
            // This counts children in the null, indeterminate state. Containers without a
            // ViewModel report false and are counted in neither group.
            var uncheckedItemsCount = siblings.Count(item => GetIsMarkedThreeState(item) == null);
            var checkedStatesAreConsistent = checkedItemsCount == totalItems || uncheckedItemsCount == totalItems;

            if ((checkedItemsCount == 0) && (uncheckedItemsCount == 0))
            {
                SetIsMarked(parent, false);
            }
            else if ((checkedItemsCount == 0) && (uncheckedItemsCount > 0))
            {
                SetIsMarked(parent, null);
            }
            else if ((uncheckedItemsCount > 0) && (uncheckedItemsCount == totalItems))
            {
                SetIsMarked(parent, null);
            }
            else if ((checkedItemsCount > 0) && (checkedItemsCount == totalItems))
            {
                SetIsMarked(parent, true);
            }
            else if (!checkedStatesAreConsistent)
            {
                SetIsMarked(parent, null);
            }

            UpdateIsMarkedOnParent(parent);
        }

        /// <summary>
        /// Only the anchor is stored. Every single-select or toggle goes through here, so the next
        /// Shift-selection starts from that item.
        /// </summary>
        private static void UpdateAnchorAndActionItem(DependencyObject treeView, TreeViewItem item)
        {
            SetAnchorItem(treeView, item);
        }

        private static bool GetIsSelected(TreeViewItem item)
        {
            var viewModel = item.DataContext as ViewModel;
            return viewModel != null && viewModel.IsSelected;
        }

        private static bool GetIsMarked(TreeViewItem item)
        {
            var viewModel = item.DataContext as ViewModel;
            if (viewModel != null)
            {
                if (viewModel.IsMarkedThreeState != null)
                {
                    return viewModel.IsMarkedThreeState.Value;
                }
            }

            return false;
        }

        /// <summary>
        /// A container without a ViewModel reports false, not null, so UpdateIsMarkedOnParent does
        /// not count it as indeterminate.
        /// </summary>
        private static bool? GetIsMarkedThreeState(TreeViewItem item)
        {
            var viewModel = item.DataContext as ViewModel;
            if (viewModel != null)
            {
                return viewModel.IsMarkedThreeState;
            }

            return false;
        }

        /// <summary>
        /// Returns the item itself when the source is a TreeViewItem. Otherwise it returns the
        /// nearest TreeViewItem ancestor, or null for non-visual sources and clicks outside items.
        /// </summary>
        private static TreeViewItem GetTreeViewItem(object item)
        {
            var dependencyObject = item as DependencyObject;

            if (dependencyObject == null)
            {
                return null;
            }

            var treeViewItem = dependencyObject as TreeViewItem;
            if (treeViewItem != null)
            {
                return treeViewItem;
            }

            return UiHelper.TryFindParent<TreeViewItem>(dependencyObject);
        }

        /// <summary>
        /// Selected items come back in visual, top-down order, restricted to realized containers in
        /// expanded branches. Callers rely on this order, for example by using the last entry as
        /// the anchor.
        /// </summary>
        public static List<TreeViewItem> GetSelectedTreeViewItems(this ItemsControl itemsControl)
        {
            return GetExpandedTreeViewItems(itemsControl).Where(GetIsSelected).ToList();
        }

        private static bool AreMultipleItemsSelected(TreeView treeView)
        {
            return GetExpandedTreeViewItems(treeView).Count(GetIsSelected) > 1;
        }

        /// <summary>
        /// Returns the item after childItem in visual order. That is the first child if childItem
        /// is expanded and skipChildren is false, else the next sibling, else the sibling after the
        /// nearest ancestor that has one. For example, with A expanded to A1 and A2, followed by B,
        /// the item after A2 is B.
        /// </summary>
        private static TreeViewItem GetNextItem(ItemsControl childItem, bool skipChildren)
        {
            var parent = UiHelper.TryFindParent<ItemsControl>(childItem);
            if (parent == null)
            {
                return null;
            }

            var index = parent.ItemContainerGenerator.IndexFromContainer(childItem);
            if (!skipChildren)
            {
                var childIsTreeViewItem = childItem as TreeViewItem;
                if (childIsTreeViewItem != null && childIsTreeViewItem.IsExpanded && childIsTreeViewItem.Items.Count > 0)
                {
                    // select next child
                    return (TreeViewItem)childIsTreeViewItem.ItemContainerGenerator.ContainerFromIndex(0);
                }
            }

            if (index + 1 <= parent.Items.Count - 1)
            {
                // next element at the same level
                return parent.ItemContainerGenerator.ContainerFromIndex(index + 1) as TreeViewItem;
            }

            // select first child of next parent
            var nextParent = GetNextItem(parent, true);
            return nextParent;
        }

        /// <summary>
        /// Returns the item before childItem in visual order. At the first child this is the parent
        /// item, or null at the root level. Otherwise it is the deepest visible descendant of the
        /// previous sibling. For example, with A expanded to A1 and A2, A2 expanded to X, followed
        /// by B, the item before B is X.
        /// </summary>
        private static TreeViewItem GetPreviousItem(ItemsControl childItem)
        {
            var parent = UiHelper.TryFindParent<ItemsControl>(childItem);
            if (parent == null)
            {
                return null;
            }

            var index = parent.ItemContainerGenerator.IndexFromContainer(childItem);

            if (index == 0)
            {
                // select parent if the first element is selected
                var parentIsTreeViewItem = parent as TreeViewItem;
                return parentIsTreeViewItem != null ? parentIsTreeViewItem : null;
            }

            if (index - 1 >= 0)
            {
                // select previous child
                var previousChild = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromIndex(index - 1);
                var deepestChild = GetDeepestChildOrSelf(previousChild);
                return deepestChild;
            }

            // go to a previous parent
            return GetPreviousItem(parent);
        }

        /// <summary>
        /// Follows the last child down while items are expanded and have children, and returns the
        /// last item that is visible on screen.
        /// </summary>
        private static TreeViewItem GetDeepestChildOrSelf(TreeViewItem parentItem)
        {
            if (!parentItem.IsExpanded || !(parentItem.Items.Count > 0))
            {
                return parentItem;
            }

            var lastChild = (TreeViewItem)parentItem.ItemContainerGenerator.ContainerFromIndex(parentItem.Items.Count - 1);
            return GetDeepestChildOrSelf(lastChild);
        }

        /// <summary>
        /// Lazy depth-first, pre-order walk over realized containers. A parent is yielded before
        /// its children, and the children of collapsed items are skipped. A missing container, for
        /// example under virtualization, hides its whole subtree.
        /// </summary>
        private static IEnumerable<TreeViewItem> GetExpandedTreeViewItems(ItemsControl itemsControl)
        {
            for (var i = 0; i < itemsControl.Items.Count; i++)
            {
                var item = itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (item != null)
                {
                    yield return item;
                    if (item.IsExpanded)
                    {
                        foreach (var child in GetExpandedTreeViewItems(item))
                        {
                            yield return child;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only direct children with realized containers are yielded. Expansion state is ignored.
        /// </summary>
        private static IEnumerable<TreeViewItem> GetTreeViewItems(ItemsControl itemsControl)
        {
            for (var i = 0; i < itemsControl.Items.Count; i++)
            {
                var item = itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (item != null)
                {
                    yield return item;
                }
            }
        }

        private static void DeselectAllVisibleSubItems(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                return;
            }

            // GetSelectedTreeViewItems builds a list first, so deselecting during the loop does
            // not disturb the walk. Given a TreeViewItem, only its descendants are cleared and the
            // item itself is kept.
            foreach (var item in GetSelectedTreeViewItems(itemsControl))
            {
                SetIsSelected(item, false);
            }
        }

        private static void SelectAllChildItems(ItemsControl parent)
        {
            if (parent == null)
            {
                return;
            }

            // The parent itself is not selected, only its visible descendants.
            foreach (var item in GetExpandedTreeViewItems(parent))
            {
                SetIsSelected(item, true);
            }
        }

        /// <summary>
        /// Walks visual parents up from the item, never returning the item itself. Root items get
        /// the TreeView, and nested items get their parent TreeViewItem.
        /// </summary>
        public static ItemsControl GetTreeViewItemParent(TreeViewItem treeViewItem)
        {
            var parent = VisualTreeHelper.GetParent(treeViewItem);
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as ItemsControl;
        }

        /// <summary>
        /// Keeps the item's left edge near the position stored in _initialOffset. The view scrolls
        /// only when the item starts left of the viewport or beyond one third of its width.
        /// Example: with _initialOffset 19, viewport width 300, the item at X 150 (more than 100)
        /// and offset 0, the new offset is Round(150 - 19 + 0 - 21) = 110. That moves the item to X
        /// 40, which is _initialOffset plus 21.
        /// </summary>
        private static void ScrollIntoViewHorizontally(TreeView treeView, TreeViewItem treeViewItem)
        {
            ScrollViewer scrollViewer;

            if (!TryGetScrollViewer(treeView, out scrollViewer))
            {
                return;
            }

            Point p = treeViewItem.TransformToAncestor(treeView).Transform(new Point(0, 0));

            // Set from whichever item is scrolled first while the value is zero. Every tree view
            // in the process then shares it.
            if (_initialOffset == 0)
            {
                _initialOffset = p.X;
            }

            double viewportWidth = scrollViewer.ViewportWidth;
            double horizontalOffset;

            if (p.X < 0)
            {
                horizontalOffset = Math.Round(p.X - _initialOffset + scrollViewer.HorizontalOffset - 21);
            }
            else if (p.X > viewportWidth / 3)
            {
                horizontalOffset = Math.Round(p.X - _initialOffset + scrollViewer.HorizontalOffset - 21);
            }
            else
            {
                horizontalOffset = scrollViewer.HorizontalOffset;
            }

            scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
        }

        /// <summary>
        /// If no ScrollViewer is found yet, one retry is queued at Loaded priority. A second
        /// failure is ignored.
        /// </summary>
        public static void ScrollToCenterOfView(this TreeView treeView, TreeViewItem item)
        {
            // View is not ready immediately after expanding, makes scrolling to center impossible
            if (!TryScrollToCenterOfView(treeView, item))
            {
                treeView.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Loaded,
                    new Action(() =>
                        {
                            TryScrollToCenterOfView(treeView, item);
                        }));
            }
        }

        /// <summary>
        /// Returns false only when the tree has no ScrollViewer. Otherwise it aligns the item
        /// horizontally and centres it vertically.
        /// </summary>
        private static bool TryScrollToCenterOfView(TreeView treeView, TreeViewItem treeViewItem)
        {
            ScrollViewer scrollViewer;
            if (!TryGetScrollViewer(treeView, out scrollViewer))
            {
                return false;
            }

            ScrollIntoViewHorizontally(treeView, treeViewItem);
            ScrollIntoViewVertically(treeView, treeViewItem);

            return true;
        }

        /// <summary>
        /// Takes the item's centre in presenter coordinates and adds the current vertical offset to
        /// get its position in the full content. It then scrolls so that point is centred, within
        /// the scrollable range.
        /// </summary>
        private static void ScrollIntoViewVertically(TreeView treeView, TreeViewItem treeViewItem)
        {
            ScrollContentPresenter scrollContentPresenter;
            if (!TryGetScrollContentPresenter(treeView, out scrollContentPresenter))
            {
                return;
            }

            Size itemSize = treeViewItem.RenderSize;
            Point itemPosition = treeViewItem.TransformToAncestor(scrollContentPresenter)
                                  .Transform(new Point(itemSize.Width / 2, itemSize.Height / 2));
            itemPosition.Y += scrollContentPresenter.VerticalOffset;
            itemPosition.X += scrollContentPresenter.HorizontalOffset;
            double verticalOffset = CenteringOffset(itemPosition.Y, scrollContentPresenter.ViewportHeight, scrollContentPresenter.ExtentHeight);
            scrollContentPresenter.SetVerticalOffset(verticalOffset);
        }

        /// <summary>
        /// The offset that puts center in the middle of the viewport, clamped to 0 through extent
        /// minus viewport. Example: with viewport 200 and extent 1000, a center of 500 gives 400,
        /// 50 gives 0, and 950 gives 800.
        /// </summary>
        private static double CenteringOffset(double center, double viewport, double extent)
        {
            var maxScrollOffset = extent - viewport;
            var centeringOffset = center - (viewport / 2);
            return Math.Min(maxScrollOffset, Math.Max(0, centeringOffset));
        }

        private static bool TryGetScrollViewer(ItemsControl itemsControl, out ScrollViewer scrollViewer)
        {
            scrollViewer = UiHelper.FindChild<ScrollViewer>(itemsControl);
            return scrollViewer != null;
        }

        private static bool TryGetScrollContentPresenter(TreeView treeView, out ScrollContentPresenter scrollContentPresenter)
        {
            scrollContentPresenter = UiHelper.FindChild<ScrollContentPresenter>(treeView);
            return scrollContentPresenter != null;
        }

        /// <summary>
        /// A click counts as inside the tool bar when an ancestor ContentPresenter has the name
        /// PART_ToolBarPresenter.
        /// </summary>
        private static bool ClickOccuredInToolbar(object originalSource)
        {
            return UiHelper.TryFindParent<ContentPresenter>((DependencyObject)originalSource, "PART_ToolBarPresenter") != null;
        }

        private static void ExpandAll(TreeViewItem treeViewItem)
        {
            // Each visited item is expanded through ExpandSubtree. The dispatcher then waits at
            // ContextIdle priority before the walk looks up the next containers.
            ApplyActionToAllTreeViewItems(
                item =>
                {
                    treeViewItem.IsExpanded = true;
                    treeViewItem.ExpandSubtree();

                    DispatcherHelper.WaitForPriority(System.Windows.Threading.DispatcherPriority.ContextIdle);
                },
                treeViewItem);
        }

        /// <summary>
        /// Collapses the item and every realized descendant, after clearing the selection of its
        /// descendants. Children are only visited when the generator reports its containers as
        /// generated, and they are visited last to first.
        /// </summary>
        private static void CollapseAll(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null)
            {
                return;
            }

            DeselectAllVisibleSubItems(treeViewItem);

            treeViewItem.IsExpanded = false;

            var generator = treeViewItem.ItemContainerGenerator;
            if (generator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            for (var i = treeViewItem.Items.Count - 1; i >= 0; i--)
            {
                var subItem = generator.ContainerFromIndex(i) as TreeViewItem;
                if (subItem != null)
                {
                    CollapseAll(subItem);
                }
            }
        }

        /// <summary>
        /// Iterative depth-first walk with an explicit stack. The start element gets the action
        /// only if it is a TreeViewItem. Children whose containers are not generated are skipped.
        /// Children are pushed in order, so they are visited last to first.
        /// </summary>
        private static void ApplyActionToAllTreeViewItems(Action<TreeViewItem> itemAction, ItemsControl itemsControl)
        {
            var stack = new Stack<ItemsControl>();
            stack.Push(itemsControl);

            while (stack.Count != 0)
            {
                var currentItem = stack.Pop();
                var treeViewItem = currentItem as TreeViewItem;
                if (treeViewItem != null)
                {
                    itemAction(treeViewItem);
                }

                if (currentItem != null)
                {
                    foreach (var childItem in currentItem.Items)
                    {
                        var itemsControl2 = currentItem.ItemContainerGenerator.ContainerFromItem(childItem) as ItemsControl;

                        if (itemsControl2 != null)
                        {
                            stack.Push(itemsControl2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the contiguous range of the Key enum from A to Z. Modifier state is not checked
        /// here.
        /// </summary>
        public static bool IsKeyAChar(Key key)
        {
            return key >= Key.A && key <= Key.Z;
        }

        public static bool IsKeyADigit(Key key)
        {
            // Accepts both the main-row digit keys and the numeric-keypad digit keys.
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }
    }
}
