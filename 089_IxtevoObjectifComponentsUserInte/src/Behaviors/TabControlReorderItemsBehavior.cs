/*
 * Restores a saved tab order from the view model and lets users reorder tabs by dragging. The
 * abstract base gives each TabItem a TabItemReorderManager. It rebuilds the Items collection
 * through a subclass-chosen order, and it raises events before and after each sort. When a drag
 * has swapped tabs, the subclass persists the new order and the view model is marked dirty.
 * Settings are read from a DialogSettingsViewModel or from a reflected TabPositionSettings
 * property. The file also holds small focus-on-load behaviors and a behavior that moves the
 * selection to the first visible tab when the selected one disappears, also after each sort.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    /// <summary>
    /// Subclasses supply the ordering rule (GetTabItemAtPosition) and the persistence step
    /// (HandleTabItemReordered); the base handles attaching, sorting and change tracking.
    /// </summary>
    public abstract class TabControlReorderItemBehaviorBase : System.Windows.Interactivity.Behavior<TabControl>
    {
        /// <summary>
        /// Each manager reads this through a lambda at every mouse down, so toggling it takes
        /// effect on the next drag without reattaching.
        /// </summary>
        public static readonly DependencyProperty IsDisabledProperty = DependencyProperty.Register(
            "IsDisabled", typeof(bool), typeof(TabControlReorderItemBehaviorBase), new UIPropertyMetadata(false));

        /// <summary>
        /// Holds each tab's index in Items order as it stood just before a sort; unset tabs read 0.
        /// </summary>
        public static readonly DependencyProperty TabItemOriginalPositionProperty =
            DependencyProperty.RegisterAttached("TabItemOriginalPosition", typeof(long),
                typeof(TabControlReorderItemBehaviorBase),
                new UIPropertyMetadata(0L));

        public bool IsDisabled
        {
            get => (bool)GetValue(IsDisabledProperty);
            set => SetValue(IsDisabledProperty, value);
        }

        /// <summary>
        /// Raised at the start of every SortTabItems call, even when no settings exist and nothing
        /// gets reordered.
        /// </summary>
        public event EventHandler<EventArgs> SortTabItemsStarted;

        private void OnSortTabItemsStarted()
        {
            // Copying the delegate to a local lets the null check and the invoke use the same
            // subscriber list.
            var handler = SortTabItemsStarted;
            handler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// TabControlSelectFirstItemOnCurrentNotVisibleBehavior subscribes here to fix the
        /// selection after a rebuild.
        /// </summary>
        public event EventHandler<EventArgs> SortTabItemsFinished;

        private void OnSortTabItemsFinished()
        {
            var handler = SortTabItemsFinished;
            handler?.Invoke(this, new EventArgs());
        }

        [AttachedPropertyBrowsableForType(typeof(TabItem))]
        public static long GetTabItemOriginalPosition(DependencyObject obj)
        {
            return (long)obj.GetValue(TabItemOriginalPositionProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TabItem))]
        public static void SetTabItemOriginalPosition(DependencyObject obj, long value)
        {
            obj.SetValue(TabItemOriginalPositionProperty, value);
        }

        /// <summary>
        /// Public so listeners that only have the behavior as the event sender can reach its tab
        /// control.
        /// </summary>
        public TabControl AssociatedTabControl { get; private set; }

        /// <summary>
        /// True only while SortTabItems clears and re-adds tabs, so the CollectionChanged handler
        /// skips the changes the sort makes itself.
        /// </summary>
        private bool _isSortingTabItems;

        /// <summary>
        /// Called once for each position from 0 to count-1 with the full pre-sort snapshot; a null
        /// result leaves that position out of the rebuilt control.
        /// </summary>
        protected abstract TabItem GetTabItemAtPosition(List<TabItem> storedTabItems, string tabControlSettings,
            int curPosition, ViewModel dataContext);

        protected override void OnAttached()
        {
            AssociatedTabControl = AssociatedObject;
            // Any non-TabItem item throws here; an empty Items collection passes, because 0 equals
            // 0.
            if (AssociatedObject.Items.OfType<TabItem>().Count() != AssociatedObject.Items.Count)
            {
                throw new ArgumentException("Only TabItems are supported at this point.");
            }
            base.OnAttached();
            // A loaded control is handled at once; otherwise the same attach-and-sort runs on its
            // Loaded event.
            if (AssociatedObject.IsLoaded)
            {
                AttachToItems(AssociatedObject.Items.OfType<TabItem>());
                InitAndSortItems();
            }
            else
            {
                AssociatedObject.Loaded += (s, e) =>
                {
                    AttachToItems(AssociatedObject.Items.OfType<TabItem>());
                    InitAndSortItems();
                };
            }
            ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged += (sender, e) =>
            {
                // Changes made by a running sort do not start another one.
                if (_isSortingTabItems)
                {
                    return;
                }
                // Only Add, Remove and Replace trigger re-initialization; Move and Reset are
                // ignored. Re-attaching covers every tab, and TabItemReorderManager.Init reuses a
                // tab's existing manager instead of creating a second one.
                if (e.Action == NotifyCollectionChangedAction.Add ||
                    e.Action == NotifyCollectionChangedAction.Remove ||
                    e.Action == NotifyCollectionChangedAction.Replace)
                {
                    AttachToItems(AssociatedObject.Items.OfType<TabItem>());
                    InitAndSortItems();
                }
            };
        }

        private void InitAndSortItems()
        {
            // An empty control is neither numbered nor sorted and gets no DataContextChanged hook.
            if (AssociatedObject.Items.Count == 0)
            {
                return;
            }

            // For tabs A, B, C in that order, A gets 0, B gets 1 and C gets 2.
            var i = 0;
            foreach (TabItem curItem in AssociatedObject.Items.OfType<TabItem>())
            {
                SetTabItemOriginalPosition(curItem, i);
                i++;
            }

            var curTabControl = AssociatedObject;
            SortTabItems(curTabControl);
            // The order comes from the view model, so a new DataContext triggers a new sort.
            curTabControl.DataContextChanged += (s, e) =>
            {
                SortTabItems(curTabControl);
            };
        }

        private void SortTabItems(TabControl tabControl)
        {
            OnSortTabItemsStarted();

            // Null or empty settings skip the rebuild, and the tabs keep their current order.
            var tabPositionSettings = GetTabPositionSettings(tabControl.DataContext as ViewModel);

            if (!string.IsNullOrEmpty(tabPositionSettings))
            {
                // The init bracket and the sorting flag together cover the clear-and-refill, so
                // the CollectionChanged handler does not re-enter a sort.
                tabControl.BeginInit();
                _isSortingTabItems = true;
                // The snapshot is taken before Clear, so the subclass still sees every tab while
                // the control is empty.
                var tabItems = tabControl.Items.OfType<TabItem>().ToList();
                tabControl.Items.Clear();
                // With four tabs maxPosition is 3, so position 0 is flagged as the first tab and
                // position 3 as the last.
                var maxPosition = tabItems.Count - 1;
                for(var i=0; i< tabItems.Count; i++)
                {
                    var tabItem = GetTabItemAtPosition(tabItems, tabPositionSettings, i, tabControl.DataContext as ViewModel);
                    if (tabItem != null)
                    {
                        UpdateIsFirstIsLast(tabItem, i, maxPosition);
                        tabControl.Items.Add(tabItem);
                    }
                }
                _isSortingTabItems = false;
                tabControl.EndInit();
                // Going through -1 forces a real selection change, so the first tab ends up
                // selected even when index 0 was already selected before the rebuild.
                tabControl.SelectedIndex = -1;
                tabControl.SelectedIndex = 0;
            }
            
            OnSortTabItemsFinished();
        }

        private void UpdateIsFirstIsLast(TabItem item, int position, int maxPosition)
        {
            var isFirstTab = position == 0;
            var isLastTab = position == maxPosition;
            ExtendedTabItem.SetIsFirstTab(item, isFirstTab);
            ExtendedTabItem.SetIsLastTab(item, isLastTab);
        }

        /// <summary>
        /// Each tab's manager gets a lambda that reads IsDisabled live, and this behavior listens
        /// for the manager's end-of-drag report.
        /// </summary>
        private void AttachToItems(IEnumerable<TabItem> tabItems)
        {
            if (tabItems == null)
            {
                return;
            }

            foreach (TabItem curTabItem in tabItems)
            {
                var curReorderManager = TabItemReorderManager.Init(curTabItem, AssociatedObject, () => IsDisabled);
                curReorderManager.TabItemReordered += ReorderManager_TabItemReordered;
            }
        }

        /// <summary>
        /// Runs only when the view model has somewhere to store positions, either a
        /// DialogSettingsViewModel or a TabPositionSettings property. Otherwise the drag still
        /// moves tabs, but nothing is persisted or marked dirty.
        /// </summary>
        private void ReorderManager_TabItemReordered(TabControl tabControl)
        {
            var viewModel = tabControl.DataContext as ViewModel;

            if (viewModel == null || (!HasTabPositionsProperty(viewModel) && !HasDialogSettingsProperty(viewModel)))
            {
                return;
            }

            HandleTabItemReordered(tabControl);

            viewModel.IsDirty = true;
        }

        protected abstract void HandleTabItemReordered(TabControl tabControl);

        /// <summary>
        /// The DialogSettingsViewModel value takes priority. Otherwise a public TabPositionSettings
        /// property is read by reflection, and a non-string value yields null through the as-cast.
        /// With neither source, or a null view model, the result is null.
        /// </summary>
        protected string GetTabPositionSettings(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }

            var dialogSettingsViewModel = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);
            if (dialogSettingsViewModel != null)
            {
                return dialogSettingsViewModel.TabPositionSettings;
            }

            var tabPositionProperty = viewModel.GetType().GetProperty("TabPositionSettings");
            if (tabPositionProperty != null)
            {
                return tabPositionProperty.GetValue(viewModel, null) as string;
            }

            return null;
        }

        /// <summary>
        /// Unlike the getter, this writes to the DialogSettingsViewModel and also to the reflected
        /// property when both exist.
        /// </summary>
        protected void SetTabPositions(ViewModel viewModel, string tabPositionSettings)
        {
            if (viewModel == null)
            {
                return;
            }

            var dialogSettingsViewModel = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);
            if (dialogSettingsViewModel != null)
            {
                dialogSettingsViewModel.TabPositionSettings = tabPositionSettings;
            }

            var tabPositionProperty = viewModel.GetType().GetProperty("TabPositionSettings");
            if (tabPositionProperty != null)
            {
                tabPositionProperty.SetValue(viewModel, tabPositionSettings, null);
            }
        }

        /// <summary>
        /// Together with HasDialogSettingsProperty, this mirrors the two sources that
        /// GetTabPositionSettings reads.
        /// </summary>
        private bool HasTabPositionsProperty(ViewModel viewModel)
        {
            return viewModel.GetType().GetProperty("TabPositionSettings") != null;
        }

        private bool HasDialogSettingsProperty(ViewModel viewModel)
        {
            return DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel) != null;
        }
    }

    /// <summary>
    /// When the TextBox loads, it takes focus and selects all of its text, so typing replaces the
    /// content.
    /// </summary>
    public class SelectOnLoadedTextBoxBehavior : System.Windows.Interactivity.Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectGotKeyboardFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectGotKeyboardFocus;
        }

        private void AssociatedObjectGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            // Disabled or read-only boxes are left alone, with no focus and no selection.
            if (AssociatedObject != null && AssociatedObject.IsEnabled && !AssociatedObject.IsReadOnly)
            {
                AssociatedObject.Focus();
                AssociatedObject.SelectAll();
            }
        }
    }
    /// <summary>
    /// Focuses any enabled Control once it has loaded, without touching text selection.
    /// </summary>
    public class FocusOnLoadedControlBehavior : System.Windows.Interactivity.Behavior<Control>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectGotKeyboardFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectGotKeyboardFocus;
        }

        private void AssociatedObjectGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject != null && AssociatedObject.IsEnabled)
            {
                AssociatedObject.Focus();
            }
        }
    }
    
    /// <summary>
    /// When a tab becomes hidden while the selected tab is not visible, this selects the first tab
    /// whose Visibility is Visible. The check is also replayed for every tab when the control
    /// becomes visible and after each reorder sort.
    /// </summary>
    public class TabControlSelectFirstItemOnCurrentNotVisibleBehavior : System.Windows.Interactivity.Behavior<TabControl>
        {
            protected override void OnAttached()
            {
                base.OnAttached();

                // Tab subscriptions wait for Loaded when needed, but visibility tracking of the
                // control itself starts at once.
                if (AssociatedObject.IsLoaded)
                {
                    AttachToItems(AssociatedObject.Items.OfType<TabItem>());
                    AssociatedObject.IsVisibleChanged += AssociatedObjectOnIsVisibleChanged;
                }
                else
                {
                    AssociatedObject.Loaded += AssociatedObjectOnLoaded;
                    AssociatedObject.IsVisibleChanged += AssociatedObjectOnIsVisibleChanged;
                }

                // The reorder behavior is looked up only here, so it must already be in the
                // control's Behaviors collection when this one attaches.
                var reorderBehavior = System.Windows.Interactivity.Interaction.GetBehaviors(AssociatedObject).OfType<TabControlReorderItemBehaviorBase>().FirstOrDefault();
                if (reorderBehavior != null)
                {
                    reorderBehavior.SortTabItemsFinished += ReorderBehaviorOnSortTabItemsFinished;
                }

                ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged += ItemCollection_CollectionChanged;
            }

            protected override void OnDetaching()
            {
                base.OnDetaching();
                AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
                AssociatedObject.IsVisibleChanged -= AssociatedObjectOnIsVisibleChanged;

                var reorderBehavior = System.Windows.Interactivity.Interaction.GetBehaviors(AssociatedObject).OfType<TabControlReorderItemBehaviorBase>().FirstOrDefault();
                if (reorderBehavior != null)
                {
                    reorderBehavior.SortTabItemsFinished -= ReorderBehaviorOnSortTabItemsFinished;
                }

                ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged -= ItemCollection_CollectionChanged;
            }

            private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs routedEventArgs)
            {
                AttachToItems(AssociatedObject.Items.OfType<TabItem>());
            }

            /// <summary>
            /// Only a change to visible continues. Each tab then gets a synthetic change from true
            /// to its current IsVisible, which catches tabs hidden while the whole control was
            /// invisible.
            /// </summary>
            private void AssociatedObjectOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                if (!(e.NewValue is bool) || ((bool)e.NewValue) == false)
                {
                    return;
                }

                var curTabControl = sender as TabControl;
                if (curTabControl == null)
                {
                    return;
                }

                foreach (var curTabItem in curTabControl.Items.OfType<TabItem>())
                {
                    // Tabs that are currently visible produce true-to-true and are dropped by the
                    // handler; only hidden ones can trigger reselection.
                    TabItem_IsVisibleChanged(curTabItem, new DependencyPropertyChangedEventArgs(UIElement.IsVisibleProperty, true, curTabItem.IsVisible));
                }
            }

            /// <summary>
            /// A rebuild can leave a hidden tab selected, so the same replay runs after each sort.
            /// </summary>
            private void ReorderBehaviorOnSortTabItemsFinished(object sender, EventArgs e)
            {
                var reorderBehavior = sender as TabControlReorderItemBehaviorBase;

                if (reorderBehavior == null)
                {
                    return;
                }

                var curTabControl = reorderBehavior.AssociatedTabControl;

                if (curTabControl == null)
                {
                    return;
                }

                foreach (var curTabItem in curTabControl.Items.OfType<TabItem>())
                {
                    TabItem_IsVisibleChanged(curTabItem, new DependencyPropertyChangedEventArgs(TabItem.IsVisibleProperty, true, curTabItem.IsVisible));
                }
            }

            /// <summary>
            /// Keeps the per-tab IsVisibleChanged subscriptions in step with the collection;
            /// removed tabs are unhooked and added ones hooked.
            /// </summary>
            private void ItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (e.OldItems != null)
                {
                    DetachFromItems(e.OldItems.OfType<TabItem>());
                }

                if (e.NewItems != null)
                {
                    AttachToItems(e.NewItems.OfType<TabItem>());
                }
            }

            private void AttachToItems(IEnumerable<TabItem> tabItems)
            {
                foreach (var curTabItem in tabItems)
                {
                    curTabItem.IsVisibleChanged += TabItem_IsVisibleChanged;
                }
            }

            private void DetachFromItems(IEnumerable<TabItem> tabItems)
            {
                foreach (var curTabItem in tabItems)
                {
                    curTabItem.IsVisibleChanged -= TabItem_IsVisibleChanged;
                }
            }

            /// <summary>
            /// Acts only on a real visible-to-hidden change of a tab inside a TabControl while no
            /// drag swap is running.
            /// </summary>
            private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                if (!(e.OldValue is bool) || !(e.NewValue is bool))
                {
                    return;
                }

                var wasVisible = (bool)e.OldValue;
                var isVisible = (bool)e.NewValue; 

                // Only a transition from true to false passes; appearing tabs and unchanged states
                // return here.
                if (wasVisible == false || isVisible)
                {
                    return;
                }

                var tabItem = sender as TabItem;

                if (tabItem == null)
                {
                    return;
                }

                var tabControl = tabItem.Parent as TabControl;

                if (tabControl == null)
                {
                    return;
                }

                // MoveTab removes and reinserts tabs while this flag is set, so visibility changes
                // during a swap are ignored.
                if ((bool)tabControl.GetValue(TabItemReorderManager.IsTabItemReorderManagerWorkingProperty))
                {
                    return;
                }

                var selectedTabItem = tabControl.SelectedItem as TabItem;

                // The check uses the Visibility property, not IsVisible: a selected tab whose
                // Visibility is Visible keeps the selection.
                if (selectedTabItem != null && selectedTabItem.Visibility == Visibility.Visible)
                {
                    return;
                }

                // The hidden tab is deselected first. If no tab has Visibility Visible, the search
                // finds nothing and the control may be left with no selection.
                tabItem.IsSelected = false;

                var firstVisibleTabItem = AssociatedObject.Items.OfType<TabItem>().FirstOrDefault(ti => ti.Visibility == Visibility.Visible);

                if (firstVisibleTabItem == null)
                {
                    return;
                }

                firstVisibleTabItem.IsSelected = true;
            }

        }
}
