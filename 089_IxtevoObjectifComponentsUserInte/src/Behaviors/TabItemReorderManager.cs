/*
 * Handles drag-to-reorder for a single TabItem. Init creates at most one manager per tab and keeps
 * it in an attached property. A left mouse down stops every sibling's manager and activates this
 * one. While the button stays down, entering another tab or moving across it past a threshold
 * swaps that tab with the active one in the Items collection. Reordering ends on mouse up, on
 * leaving past the outer edges, or on any read of IsActive after the button is released. It
 * reports TabItemReordered only if a swap happened. During each swap a flag on the TabControl is
 * set, so other handlers can ignore the transient collection changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class TabItemReorderManager
    {
        public delegate void TabItemReorderedEventHandler(TabControl tabControl);

        public event TabItemReorderedEventHandler TabItemReordered;

        /// <summary>
        /// Set on the TabControl only for the duration of MoveTab and cleared in its finally block.
        /// </summary>
        public static readonly DependencyProperty IsTabItemReorderManagerWorkingProperty =
            DependencyProperty.Register("IsTabItemReorderManagerWorking", typeof(bool), typeof(TabControl), new PropertyMetadata(false));

        /// <summary>
        /// StopReordering reads this field directly, because the IsActive getter itself calls
        /// StopReordering and would recurse.
        /// </summary>
        private bool _IsActive;

        /// <summary>
        /// Registered on TabItem, so each tab has its own manager; Init looks here before creating
        /// one.
        /// </summary>
        public static readonly DependencyProperty TabItemReorderManagerProperty =
            DependencyProperty.RegisterAttached("TabItemReorderManager", typeof(TabItemReorderManager), typeof(TabItem), new UIPropertyMetadata(null));

        public static TabItemReorderManager GetTabItemReorderManager(DependencyObject obj)
        {
            return (TabItemReorderManager)obj.GetValue(TabItemReorderManagerProperty);
        }

        public static void SetTabItemReorderManager(DependencyObject obj, TabItemReorderManager value)
        {
            obj.SetValue(TabItemReorderManagerProperty, value);
        }

        private Func<bool> IsReorderDisabledFunc { get; set; }

        /// <summary>
        /// Reading this stops an active manager whose left button is no longer pressed. A release
        /// outside any tab therefore still ends the drag, and a plain read can raise
        /// TabItemReordered.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (_IsActive && Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    StopReordering();
                }

                return _IsActive;
            }
            private set
            {
                _IsActive = value;
            }
        }

        public TabItem TabItem { get; private set; }

        public TabControl TabControl { get; private set; }

        /// <summary>
        /// Set by MoveTab on the dragged tab's manager, cleared on each start and after it has been
        /// reported.
        /// </summary>
        private bool ItemMoved { get; set; }

        public TabItemReorderManager(TabItem owner, TabControl tabControl)
        {
            TabItem = owner;
            TabControl = tabControl;
            InitHandler();
        }

        public void StartReordering()
        {
            // With fewer than two tabs there is nothing to swap, and the manager stays inactive.
            if (TabControl.Items.Count < 2)
            {
                return;
            }

            // The disabled check runs at every start, so a change to the owning behavior's
            // IsDisabled applies to the next drag.
            if (IsReorderDisabledFunc != null && IsReorderDisabledFunc())
            {
                return;
            }

            IsActive = true;
            ItemMoved = false;
        }

        /// <summary>
        /// Calling this again once inactive does nothing. The mouse capture is released only if
        /// this tab holds it, and the event fires only when at least one swap happened.
        /// </summary>
        public void StopReordering()
        {
            if (_IsActive == false)
            {
                return;
            }

            IsActive = false;

            if (Mouse.Captured == TabItem)
            {
                Mouse.Capture(null);
            }

            if (ItemMoved)
            {
                ItemMoved = false;

                if (TabItemReordered != null)
                {
                    TabItemReordered(TabControl);
                }
            }
        }

        private void InitHandler()
        {
            // Passing true receives mouse events even after other handlers marked them handled, so
            // the tab's own click handling cannot block dragging.
            TabItem.AddHandler(Mouse.MouseDownEvent, new MouseButtonEventHandler(TabItem_MouseDown), true);
            TabItem.AddHandler(Mouse.MouseUpEvent, new MouseButtonEventHandler(TabItem_MouseUp), true);
            TabItem.AddHandler(Mouse.MouseLeaveEvent, new MouseEventHandler(TabItem_MouseLeave), true);
            TabItem.AddHandler(Mouse.MouseMoveEvent, new MouseEventHandler(TabItem_MouseMove), true);
            TabItem.AddHandler(Mouse.MouseEnterEvent, new MouseEventHandler(TabItem_MouseEnter), true);
        }

        private void TabItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StopReordering();
        }

        private void TabItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Der MouseDown Event wird auf dem belasteten Element (TabItem) verarbeitet.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Stopping every sibling first leaves at most one active manager, which
                // GetReorderingTabItem then finds.
                DisableAllReorderingSiblings();
                StartReordering();
            }
        }

        /// <summary>
        /// Swaps two tabs through four collection steps. For [A,B,C,D] with item D at 3 and target
        /// B at 1: removing D gives [A,B,C], inserting D at 1 gives [A,D,B,C], removing B gives
        /// [A,D,C], and inserting B at 3 gives [A,D,C,B].
        /// </summary>
        private void MoveTab(TabItem item, TabItem targetItem, TabControl tabControl)
        {
            var itemIndex = tabControl.Items.IndexOf(item);
            var targetItemIndex = tabControl.Items.IndexOf(targetItem);

            try
            {
                tabControl.SetValue(IsTabItemReorderManagerWorkingProperty, true);

                tabControl.BeginInit();
                tabControl.Items.Remove(item);
                tabControl.Items.Insert(targetItemIndex, item);
                tabControl.Items.Remove(targetItem);
                tabControl.Items.Insert(itemIndex, targetItem);
                TabControl.EndInit();
                UpdateIsFirstIsLast(item, tabControl);
                UpdateIsFirstIsLast(targetItem, tabControl);

                // This runs from the target tab's handlers, so the flag goes to the dragged tab's
                // manager, the one that later reports on stop.
                GetTabItemReorderManager(item).ItemMoved = true;
            }
            finally
            {
                // The finally block clears the working flag even if a collection step throws.
                tabControl.SetValue(IsTabItemReorderManagerWorkingProperty, false);
            }
        }

        private void UpdateIsFirstIsLast(TabItem item, TabControl tabControl)
        {
            var itemIndex = tabControl.Items.IndexOf(item);
            var isFirstTab = itemIndex == 0;
            var isLastTab = itemIndex == tabControl.Items.Count - 1;
            ExtendedTabItem.SetIsFirstTab(item, isFirstTab);
            ExtendedTabItem.SetIsLastTab(item, isLastTab);
        }

        /// <summary>
        /// Entering another tab with the button held swaps it at once with whichever tab is being
        /// dragged.
        /// </summary>
        private void TabItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // Der MouseEnter Event wird außerhalb des belasteten Elements (TabItem) verarbeitet.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var curReorderingTabItem = GetReorderingTabItem(TabControl);

            if (curReorderingTabItem != null)
            {
                if (curReorderingTabItem != TabItem)
                {
                    MoveTab(curReorderingTabItem, TabItem, TabControl);
                }
            }
        }

        /// <summary>
        /// Runs for the tab under the mouse. If its origin, translated into the dragged tab's
        /// coordinates, is on the wrong side (left neighbor with X &gt; 0, right neighbor with X
        /// &lt; 0), layout still shows the last swap, and nothing happens. This keeps the two tabs
        /// from swapping back and forth.
        /// </summary>
        private void HandleMouseMoveAfterSmallItemSwitched(Rect bounds, Point mousePosition)
        {
            var curReorderingTabItem = GetReorderingTabItem(TabControl);

            if (curReorderingTabItem != null)
            {
                if (curReorderingTabItem != TabItem)
                {
                    var curReorderingTabItemRect = VisualTreeHelper.GetDescendantBounds(curReorderingTabItem);

                    // Überlappung im TabControl beim hin- und her Verschieben; verhindert ständiges Wechseln durch doppelte Event-Abfragen.
                    var curReorderingTabItemPosition = TabControl.Items.IndexOf(curReorderingTabItem);
                    var itemPosition = TabControl.Items.IndexOf(TabItem);

                    var translatedItemPoint = TabItem.TranslatePoint(new Point(0, 0), curReorderingTabItem);
                    if (itemPosition < curReorderingTabItemPosition)
                    {
                        if (translatedItemPoint.X > 0)
                        {
                            return;
                        }

                        // For a left neighbor, the mouse X is measured from this tab's left edge;
                        // with a dragged tab 80 wide, the swap needs X below 80.
                        if (mousePosition.X < curReorderingTabItemRect.Width)
                        {
                            MoveTab(curReorderingTabItem, TabItem, TabControl);
                        }
                    }
                    else
                    {
                        if (translatedItemPoint.X < 0)
                        {
                            return;
                        }

                        // For a right neighbor 120 wide and a dragged tab 80 wide, the swap needs
                        // mouse X above 40.
                        if (mousePosition.X > (bounds.Width - curReorderingTabItemRect.Width))
                        {
                            MoveTab(curReorderingTabItem, TabItem, TabControl);
                        }
                    }
                }
            }
        }

        private void TabItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Der MouseMove Event wird auf dem belasteten Element (TabItem) verarbeitet.
            var bounds = VisualTreeHelper.GetDescendantBounds(TabItem);
            var mousePosition = e.GetPosition(TabItem);
            HandleMouseMoveAfterSmallItemSwitched(bounds, mousePosition);
        }

        /// <summary>
        /// Leaving between neighboring tabs keeps the drag going. It stops when the pointer leaves
        /// above or below the tab, or within 15 units of the outer edge of the first or last tab.
        /// </summary>
        private void TabItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // Der MouseLeave wird verarbeitet, wenn eine Maus mit gedrückter Maustaste außerhalb eines gerade bearbeiteten TabItems gebracht wird.
            // Im MouseLeave wird das gerade bearbeitete TabItem wieder von der Maus getrennt (Mouse.Capture(null)).
            if (!IsActive || TabControl.Items.Count == 0)
            {
                return;
            }

            var bounds = VisualTreeHelper.GetDescendantBounds(TabItem);
            var mousePosition = e.GetPosition(TabItem);
            var items = TabControl.Items.OfType<TabItem>().ToList();
            var firstTabItemIsLeftTabItemBorder = items.First() == TabItem;
            var lastTabItemIsRightTabItemBorder = items.Last() == TabItem;

            // Non-short-circuit operators evaluate every term. For a first tab whose left bound is
            // 0, leaving at X = -3 gives 3, which is below 15, so reordering stops.
            var isLessThanLeftDistance = Math.Abs(bounds.Left - mousePosition.X) < 15 & firstTabItemIsLeftTabItemBorder;
            var isLargerThanRightDistance = Math.Abs(bounds.Right - mousePosition.X) < 15 & lastTabItemIsRightTabItemBorder;
            var isLargerThanHeightDistance = (mousePosition.Y < bounds.Top) || (mousePosition.Y > bounds.Bottom);
            if (isLessThanLeftDistance | isLargerThanRightDistance | isLargerThanHeightDistance)
            {
                StopReordering();
            }
        }

        /// <summary>
        /// Returns the first tab whose manager reports active; reading IsActive here can end a
        /// manager whose button is already up.
        /// </summary>
        private TabItem GetReorderingTabItem(TabControl tabControl)
        {
            return tabControl.Items.OfType<TabItem>().FirstOrDefault(cur =>
            {
                var curManager = GetTabItemReorderManager(cur);
                return curManager != null && curManager.IsActive;
            });
        }

        private void DisableAllReorderingSiblings()
        {
            foreach (TabItem curTabItem in TabControl.Items.OfType<TabItem>())
            {
                var curManager = GetTabItemReorderManager(curTabItem);
                curManager.StopReordering();
            }
        }

        /// <summary>
        /// A second call for the same tab returns the existing manager and ignores the new
        /// tabControl and disabled function.
        /// </summary>
        internal static TabItemReorderManager Init(TabItem tabItem, TabControl tabControl, Func<bool> isReorderDisAbledFunc)
        {
            var reorderManager = GetTabItemReorderManager(tabItem);

            if (reorderManager == null)
            {
                reorderManager = new TabItemReorderManager(tabItem, tabControl);
                reorderManager.IsReorderDisabledFunc = isReorderDisAbledFunc;
                SetTabItemReorderManager(tabItem, reorderManager);
            }

            return reorderManager;
        }
    }
}
