/*
 * Takes over Tab and Shift+Tab inside a dialog. Focus then skips certain control types, one named
 * part and read-only TextBoxes, and moving focus with Tab cannot switch the selected tab of the
 * first TabControl found in the dialog. The key handler sets the static IsWorking flag for one
 * keypress. TabControl_SelectionChanged reads that flag to tell a tab change caused by focus
 * travel, which it undoes, from a user's tab change, after which it may skip hidden tabs and sends
 * focus into the page. The static VisitedElements set gathers skipped elements during one
 * keypress, and IsSelectionChangeRunning blocks re-entry while the handler changes the selection
 * itself.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class DialogTabNavigationBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Matched by exact runtime type through Contains, so a class derived from one of these,
        /// such as a Button deriving from ContentControl, is not skipped.
        /// </summary>
        private static readonly System.Collections.Generic.IEnumerable<Type>
        InvalidTypes = new System.Collections.Generic.List<Type>()
        {
            typeof(ContentControl),
            typeof(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.StatePresenter),
            typeof(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.Resizer),
            typeof(System.Windows.Controls.Primitives.RepeatButton),
            typeof(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.WindowButton),
            typeof(System.Windows.Controls.GridSplitter),
            typeof(FlowDocumentScrollViewer)
        };

        /// <summary>
        /// Holds the elements already skipped during the current keypress; Add returning false on a
        /// repeat is what ends the recursive forward and backward searches. Being static, it is
        /// shared by every instance and emptied in the key handler's finally block.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<UIElement>
        VisitedElements = new System.Collections.Generic.HashSet<UIElement>();

        /// <summary>
        /// Compared with the value of a public Name property read by reflection, so only elements
        /// that expose such a property can match.
        /// </summary>
        private static readonly System.Collections.Generic.IEnumerable<string>
        InvalideNames = new System.Collections.Generic.List<string>()
        {
            "PART_ResetImageSource",
        };

        /// <summary>
        /// True only while the Tab key handler runs; TabControl_SelectionChanged and
        /// TabControl_PreviewGotKeyboardFocus read it to tell focus travel started by Tab from
        /// other causes.
        /// </summary>
        public static bool IsWorking { get; set; } = false;

        protected override void OnAttached()
        {
            base.OnAttached();
            // PreviewKeyDown tunnels, so this handler sees Tab before the focused child control
            // can handle it.
            AssociatedObject.PreviewKeyDown += SetTabfocusToValidElement;
            // The TabControl is looked for only once the element's visual tree has loaded.
            AssociatedObject.Loaded += AppendNecessaryEventsToTabControl;
        }

        private void SetTabfocusToValidElement(object sender, KeyEventArgs e)
        {
            try
            {
                IsWorking = true;
                // Either Shift key is read, but only the left Ctrl key.
                bool isShift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                bool isLeftCtrl = Keyboard.IsKeyDown(Key.LeftCtrl);

                // Marking the key handled stops WPF's own Tab navigation, so focus moves only by
                // the steps below; when IgnoreTab is true the key goes on to the focused control.
                if (e.Key == Key.Tab && !isShift && !IgnoreTab(isLeftCtrl))
                {
                    SetTabfocusToValidElementForward();
                    e.Handled = true;
                }

                if (e.Key == Key.Tab && isShift && !IgnoreTab(isLeftCtrl))
                {
                    SetTabfocusToValidElementBackward();
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even after an exception, so a later selection change is not taken for Tab
                // travel and the next keypress starts with no visited elements.
                IsWorking = false;
                VisitedElements.Clear();
            }
        }

        /// <summary>
        /// Moves focus one step forward and repeats while the new focus is a skipped element not
        /// yet visited during this keypress.
        /// </summary>
        private static void SetTabfocusToValidElementForward()
        {
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
            if (elementWithFocus == null)
            {
                return;
            }

            // From a tab header, focus first leaves through the TabControl, and then one more Next
            // step is taken from whichever element received it.
            if (elementWithFocus is TabItem tabItem)
            {
                elementWithFocus = tabItem.Parent as UIElement;
                if (elementWithFocus != null)
                {
                    elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                elementWithFocus = Keyboard.FocusedElement as UIElement;
            }

            if (elementWithFocus != null)
            {
                elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // A skipped type, name or read-only TextBox triggers another forward step until focus
            // rests on an accepted element or on one already reached.
            elementWithFocus = Keyboard.FocusedElement as UIElement;
            bool isReadonlyTextBox = elementWithFocus is TextBox tb && tb.IsReadOnly;
            string nameOfElementWithFocus = GetNameFromElementWithFocus(elementWithFocus);
            if ((InvalidTypes.Contains(elementWithFocus?.GetType()) || InvalideNames.Contains(nameOfElementWithFocus) || isReadonlyTextBox) && VisitedElements.Add(elementWithFocus))
            {
                SetTabfocusToValidElementForward();
            }
        }

        /// <summary>
        /// Reads a public instance property named Name by reflection and returns its string form,
        /// or an empty string when the type has no such property or its value is null.
        /// </summary>
        private static string GetNameFromElementWithFocus(object elementWithFocus)
        {
            var name = elementWithFocus.GetType().GetProperty("Name");
            if (name == null)
            {
                return string.Empty;
            }

            var nameValue = name.GetValue(elementWithFocus);
            if (nameValue == null)
            {
                return string.Empty;
            }

            return nameValue.ToString();
        }

        /// <summary>
        /// Counterpart of the forward search using Previous steps; here only a single step is taken
        /// from a tab header or tree item.
        /// </summary>
        private static void SetTabfocusToValidElementBackward()
        {
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
            if (elementWithFocus == null)
            {
                return;
            }

            // A focused tab header is replaced by its TabControl, so the step is taken from the
            // control rather than from the header.
            if (elementWithFocus is TabItem tabItem)
            {
                elementWithFocus = tabItem.Parent as UIElement;
            }

            // Inside a TreeView, the step back is taken from the whole TreeView found by
            // UiHelper.FindVisualAncestor, not from the focused item.
            if (elementWithFocus is TreeViewItem treeViewItem)
            {
                elementWithFocus = UiHelper.FindVisualAncestor<TreeView>(treeViewItem);
            }

            if (elementWithFocus != null)
            {
                elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }

            elementWithFocus = Keyboard.FocusedElement as UIElement;
            bool isReadonlyTextBox = elementWithFocus is TextBox tb && tb.IsReadOnly;
            string nameOfElementWithFocus = GetNameFromElementWithFocus(elementWithFocus);
            if ((InvalidTypes.Contains(elementWithFocus?.GetType()) || InvalideNames.Contains(nameOfElementWithFocus) || isReadonlyTextBox) && VisitedElements.Add(elementWithFocus))
            {
                SetTabfocusToValidElementBackward();
            }
        }

        /// <summary>
        /// Re-entry guard, needed because the handler below assigns SelectedItem, which raises
        /// SelectionChanged again; a nested call sees this flag, marks the event handled and
        /// returns.
        /// </summary>
        public static bool IsSelectionChangeRunning { get; set; } = false;

        private void AppendNecessaryEventsToTabControl(object sender, RoutedEventArgs eventArgs)
        {
            // Only the TabControl returned by UiHelper.FindChild is wired; when there is none,
            // nothing is attached.
            TabControl tabControl = UiHelper.FindChild<TabControl>(AssociatedObject);

            if (tabControl == null)
            {
                return;
            }

            tabControl.SelectionChanged += TabControl_SelectionChanged;
            tabControl.PreviewGotKeyboardFocus += TabControl_PreviewGotKeyboardFocus;
            tabControl.PreviewMouseDown += TabControl_PreviewMouseDown;
            if (tabControl.Items == null)
            {
                return;
            }

            // Only items that are TabItem objects get the click handler; any other kind of item
            // gets none.
            foreach (var item in tabControl.Items)
            {
                if (item is TabItem tabItem)
                {
                    tabItem.MouseUp += (s, e) =>
                    {
                        // Acts only when the header itself is the event source, not content inside
                        // the page, and moves focus Next from the TabControl into the page.
                        if (e.Source is TabItem)
                        {
                            (tabItem.Parent as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    };
                }
            }
        }

        /// <summary>
        /// The first mouse press in the TabControl removes the focus blocker below, so a click can
        /// focus the tab.
        /// </summary>
        private void TabControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TabControl tabControl = sender as TabControl;

            if (tabControl == null)
            {
                return;
            }

            // during click on tabitem -> no need after to move on with focus
            tabControl.PreviewGotKeyboardFocus -= TabControl_PreviewGotKeyboardFocus;

            // one time is enough to unsubscribe
            tabControl.PreviewMouseDown -= TabControl_PreviewMouseDown;
        }

        /// <summary>
        /// Runs once. Outside Tab handling it marks the event handled, which cancels this first
        /// focus change into the TabControl and leaves focus where it was; during a Tab keypress
        /// the focus change goes through.
        /// </summary>
        private void TabControl_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            if (tabControl == null)
            {
                return;
            }

            // one time is enough to unsubscribe
            tabControl.PreviewGotKeyboardFocus -= TabControl_PreviewGotKeyboardFocus;

            if (IsWorking == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The OriginalSource check ignores SelectionChanged events bubbling up from selectors
        /// nested in a tab page, such as a ComboBox or ListBox.
        /// </summary>
        public static void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsSelectionChangeRunning)
            {
                e.Handled = true;

                return;
            }

            try
            {
                IsSelectionChangeRunning = true;
                if (!(e.OriginalSource is TabControl tabControl))
                {
                    return;
                }

                // A selection change during Tab handling came from focus reaching a tab header.
                // The previously selected tab is restored and focus is moved off the header.
                if (IsWorking)
                {
                    // There is nothing to undo when no item was deselected or the old item is
                    // already selected again.
                    if(e.RemovedItems.Count == 0 || tabControl.SelectedItem == e.RemovedItems[0])
                    {
                        return;
                    }

                    e.Handled = true;
                    // Reassigning SelectedItem raises SelectionChanged again, which the re-entry
                    // guard absorbs.
                    tabControl.SelectedItem = e.RemovedItems[0];
                    FrameworkElement elementWithFocus = Keyboard.FocusedElement as FrameworkElement;
                    if (elementWithFocus is TabItem tabItem)
                    {
                        elementWithFocus = tabItem.Parent as FrameworkElement;
                        if (elementWithFocus != null)
                        {
                            elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }
                        elementWithFocus = Keyboard.FocusedElement as FrameworkElement;
                        if (elementWithFocus != null)
                        {
                            elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        return;
                    }

                    if (elementWithFocus != null)
                    {
                        elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    }

                    return;
                }

                // Selection changes before the TabControl is loaded are left alone.
                if (tabControl == null || tabControl.IsLoaded == false)
                {
                    return;
                }

                // A change that deselected nothing, such as the first selection, gets no handling.
                if (e.RemovedItems?.Count > 0)
                {
                    TabItem selectedTabItem = tabControl.SelectedItem as TabItem;

                    if (selectedTabItem != null)
                    {
                        // If the chosen tab is hidden, a visible one is selected first; focus then
                        // moves Next from the TabControl into the page.
                        SetNextVisibleTabItemSelected(tabControl, selectedTabItem, e);

                        (selectedTabItem.Parent as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsSelectionChangeRunning = false;
            }
        }

        /// <summary>
        /// Works out the direction the user moved: isLeft is true only when the new index is
        /// exactly one below the removed item's index. Example: removed at 3 and new at 2 searches
        /// left from 2, while removed at 3 and new at 4, or any other index, searches right.
        /// Returns early when the new tab is visible, nothing was removed, or the removed item is
        /// no longer in Items.
        /// </summary>
        private static void SetNextVisibleTabItemSelected(TabControl tabControl, TabItem selectedTabItem, SelectionChangedEventArgs e)
        {
            if (selectedTabItem.IsVisible || e.RemovedItems.Count == 0)
            {
                return;
            }

            int? removedItemPosition = null;
            for (int i = 0; i < tabControl.Items.Count && !removedItemPosition.HasValue; i++)
            {
                if (tabControl.Items[i] == e.RemovedItems[0])
                {
                    removedItemPosition = i;
                }
            }

            if (removedItemPosition.HasValue == false)
            {
                return;
            }

            var isLeft = (removedItemPosition - 1) == tabControl.SelectedIndex;

            SetNextVisibleTabItemSelected(tabControl, isLeft);
        }

        /// <summary>
        /// Steps from SelectedIndex in one direction, wrapping between first and last, and selects
        /// the first visible item that is a UIElement; the loop ends after one full round. Example:
        /// 4 items, SelectedIndex 1, going left checks 0, 3, 2 and then 1; if none of them is
        /// visible, the selection is unchanged.
        /// </summary>
        private static void SetNextVisibleTabItemSelected(TabControl tabControl, bool isLeft)
        {
            int currentIndex = tabControl.SelectedIndex;
            UIElement tabItem = null;
            do
            {
                if (isLeft)
                {
                    currentIndex--;
                }
                else
                {
                    currentIndex++;
                }

                if (currentIndex < 0)
                {
                    currentIndex = tabControl.Items.Count - 1;
                }

                if (currentIndex >= tabControl.Items.Count)
                {
                    currentIndex = 0;
                }

                if (tabControl.Items[currentIndex] is UIElement tab && tab.IsVisible)
                {
                    tabItem = tab;
                }
            }
            while (currentIndex != tabControl.SelectedIndex && tabItem == null);  // avoid endless loop

            if (tabItem != null)
            {
                tabControl.SelectedItem = tabItem;
            }
        }

        //helper
        private static bool IgnoreTab(bool isLeftCtrl)
        {
            // With no focused UIElement, IgnoreTab returns true and the Tab key is left to WPF.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
            if (elementWithFocus == null)
            {
                return true;
            }

            if (elementWithFocus is RichTextBox && !isLeftCtrl)
            {
                //ignore tab as a tab character has to be appended
                //in case of left ctrl is pressed -> allow tabfocus set
                return true;
            }

            return false;
        }
    }
}
