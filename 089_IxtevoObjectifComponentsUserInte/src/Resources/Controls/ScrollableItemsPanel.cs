/*
 * An ItemsControl whose template scrolls items horizontally between two repeat buttons. Once the
 * template is applied, scroll changes update the buttons' visibility and enabled state and choose
 * an opacity mask that fades whichever edge has more content beyond it. The buttons scroll by
 * finding the item container at an offset beyond the current view and bringing it into view. Left
 * and Right arrow keys change the selection of the nearest enclosing TabControl, wrapping at both
 * ends.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;

    public class ScrollableItemsPanel : ItemsControl
    {
        private ScrollViewer _scrollViewer;
        private RepeatButton _repeatButtonLeft;
        private RepeatButton _repeatButtonRight;
        private ItemsPresenter _itemsPresenter;
        /// <summary>
        /// Container returned by the previous GetItemByOffset call.
        /// </summary>
        private FrameworkElement _currenElement;

        private LinearGradientBrush _leftOverheadOpacityMask;
        private LinearGradientBrush _rightOverheadOpacityMask;
        private LinearGradientBrush _leftAndRightOverheadOpacityMask;

        public static readonly DependencyProperty ScrollLeftButtonStyleProperty = DependencyProperty.Register("ScrollLeftButtonStyle", typeof(Style), typeof(ScrollableItemsPanel), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ScrollRightButtonStyleProperty = DependencyProperty.Register("ScrollRightButtonStyle", typeof(Style), typeof(ScrollableItemsPanel), new UIPropertyMetadata(null));

        public Style ScrollLeftButtonStyle
        {
            get { return (Style)GetValue(ScrollLeftButtonStyleProperty); }
            set { SetValue(ScrollLeftButtonStyleProperty, value); }
        }

        public Style ScrollRightButtonStyle
        {
            get { return (Style)GetValue(ScrollRightButtonStyleProperty); }
            set { SetValue(ScrollRightButtonStyleProperty, value); }
        }

        static ScrollableItemsPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollableItemsPanel), new FrameworkPropertyMetadata(typeof(ScrollableItemsPanel)));
        }

        /// <summary>
        /// Template parts are optional: a missing part leaves its field null, and the methods below
        /// check for that. The three masks come from FindResource, which throws if a key cannot be
        /// found in scope.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _repeatButtonLeft = GetTemplateChild("PART_ScrollLeft") as RepeatButton;
            _repeatButtonRight = GetTemplateChild("PART_ScrollRight") as RepeatButton;
            _itemsPresenter = GetTemplateChild("PART_ItemsPresenter") as ItemsPresenter;
            _scrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;

            _leftOverheadOpacityMask = FindResource("LeftOverheadOpacityMask") as LinearGradientBrush;
            _rightOverheadOpacityMask = FindResource("RightOverheadOpacityMask") as LinearGradientBrush;
            _leftAndRightOverheadOpacityMask = FindResource("LeftAndRightOverheadOpacityMask") as LinearGradientBrush;

            if (_repeatButtonLeft != null)
            {
                _repeatButtonLeft.Click += ScrollToLeft;
            }
            if (_repeatButtonRight != null)
            {
                _repeatButtonRight.Click += ScrollToRight;
            }
            if (_scrollViewer != null)
            {
                // Loaded sets the initial state and ScrollChanged keeps it current.
                _scrollViewer.Loaded += (s, e) => UpdateScrollButtonsAndOpacity();
                _scrollViewer.ScrollChanged += (s, e) => UpdateScrollButtonsAndOpacity();
            }
        }

        private void UpdateScrollButtonsAndOpacity()
        {
            // Null means the viewer's current HorizontalOffset is used.
            UpdateScrollButtonsAndOpacity(null);
        }

        private void UpdateScrollButtonsAndOpacity(double? horizontalOffset)
        {
            if (_scrollViewer == null)
            {
                return;
            }

            // Both values are clamped to zero or more, so the comparisons below work on a range
            // from 0 to ScrollableWidth.
            double currentOffset = horizontalOffset ?? _scrollViewer.HorizontalOffset;
            currentOffset = Math.Max(currentOffset, 0);
            double totalScrollWidth = _scrollViewer.ScrollableWidth;
            totalScrollWidth = Math.Max(totalScrollWidth, 0);

            if (_repeatButtonLeft != null)
            {
                _repeatButtonLeft.Visibility = totalScrollWidth == 0 ? Visibility.Collapsed : Visibility.Visible;
                _repeatButtonLeft.IsEnabled = currentOffset > 0;
            }

            if (_repeatButtonRight != null)
            {
                _repeatButtonRight.Visibility = totalScrollWidth == 0 ? Visibility.Collapsed : Visibility.Visible;
                _repeatButtonRight.IsEnabled = currentOffset < totalScrollWidth;
            }

            // Mask choice, e.g. with ScrollableWidth 300: offset 0 fades only the right edge, 150
            // fades both edges, and 300 or more fades only the left edge. With no scrollable width
            // the mask is removed.
            if (totalScrollWidth == 0)
            {
                _scrollViewer.OpacityMask = null;
                return;
            }

            if (currentOffset > 0 && currentOffset < totalScrollWidth)
            {
                _scrollViewer.OpacityMask = _leftAndRightOverheadOpacityMask;
                return;
            }

            if (currentOffset >= totalScrollWidth)
            {
                _scrollViewer.OpacityMask = _leftOverheadOpacityMask;
                return;
            }

            _scrollViewer.OpacityMask = _rightOverheadOpacityMask;
        }

        /// <summary>
        /// The empty body keeps the base ItemsControl key handling from running for key-down events
        /// on this control.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {

        }

        /// <summary>
        /// Does nothing without a TabControl ancestor, and e.Handled is not set, so the key keeps
        /// routing. Example with four tabs: Left at index 0 selects index 3, and Right at index 3
        /// selects index 0.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            var tabControl = UiHelper.TryFindParent<TabControl>(this);
            if (tabControl == null)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Left:
                {
                    if (tabControl.SelectedIndex > 0)
                    {
                        tabControl.SelectedIndex = tabControl.SelectedIndex - 1;
                    }
                    else
                    {
                        tabControl.SelectedIndex = tabControl.Items.Count - 1;
                    }

                    break;
                }
                case Key.Right:
                {
                    if (tabControl.SelectedIndex < tabControl.Items.Count - 1)
                    {
                        tabControl.SelectedIndex = tabControl.SelectedIndex + 1;
                    }
                    else
                    {
                        tabControl.SelectedIndex = 0;
                    }

                    break;
                }

            }
        }

        private void ScrollToLeft(object sender, RoutedEventArgs e)
        {
            if (_scrollViewer == null)
            {
                return;
            }

            // Subtracting the presenter's left margin moves the viewer offset into the
            // summed-width positions used by GetItemByOffset, and the result is clamped at zero.
            double currentOffset = _scrollViewer.HorizontalOffset - (_itemsPresenter != null ? _itemsPresenter.Margin.Left : 0);
            currentOffset = Math.Max(currentOffset, 0);
            FrameworkElement item = GetItemByOffset(currentOffset);
            ScrollItemIntoView(item);
        }

        private void ScrollToRight(object sender, RoutedEventArgs e)
        {
            if (_scrollViewer == null)
            {
                return;
            }

            // Aims just past the right edge of the view. For example, offset 100, viewport 400 and
            // margin 20 give 520, capped at ExtentWidth, so the item cut off on the right is the
            // one found.
            double currentOffset = _scrollViewer.HorizontalOffset + _scrollViewer.ViewportWidth + (_itemsPresenter != null ? _itemsPresenter.Margin.Left : 0);
            currentOffset = Math.Min(currentOffset, _scrollViewer.ExtentWidth);
            FrameworkElement item = GetItemByOffset(currentOffset);
            ScrollItemIntoView(item);
        }

        public void ScrollItemIntoView(FrameworkElement item)
        {
            // A null item, which GetItemByOffset returns when there are no containers, does
            // nothing.
            item?.BringIntoView();
        }

        /// <summary>
        /// Walks the containers adding widths and returns the first whose right edge reaches the
        /// offset. The item returned last time is skipped, so repeated clicks move on instead of
        /// landing on the same item; with no match the last container is returned. Containers that
        /// are not generated are skipped.
        /// </summary>
        private FrameworkElement GetItemByOffset(double offset)
        {
            double currentOffset = 0;
            // The query is deferred and runs again for LastOrDefault below. Widths are summed from
            // zero with no spacing, so positions are measured from the first container's left
            // edge.
            var panels = Items.Cast<object>().Select(item => ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement).Where(container => container != null);
            foreach (FrameworkElement itemContainer in panels)
            {
                if (currentOffset + itemContainer.ActualWidth >= offset && !itemContainer.Equals(_currenElement))
                {
                    _currenElement = itemContainer;
                    return itemContainer;
                }

                currentOffset += itemContainer.ActualWidth;
            }

            // Null when no container exists.
            return panels.LastOrDefault();
        }
    }
}
