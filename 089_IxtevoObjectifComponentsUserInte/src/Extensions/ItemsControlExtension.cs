/*
 * Scrolls an ItemsControl vertically so that an item's container is either centred in the viewport
 * or placed a given distance below its top. Both public methods first resolve the item to a
 * ContentPresenter and locate the ScrollViewer and ScrollContentPresenter inside the control. They
 * then convert the presenter's position into extent coordinates by adding the current vertical
 * offset. Finally they set a vertical offset clamped to the scrollable range. Centring makes one
 * deferred retry on the dispatcher when no ScrollViewer is found at first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions {
    /// <summary>
    /// Provides <see cref="ItemsControl"/> extensions.
    /// </summary>
    public static class ItemsControlExtension {
        /// <summary>
        /// Scrolls vertically to the center of the provided <paramref name="item"/> of the <paramref name="itemsControl"/>.
        /// </summary>
        /// <param name="itemsControl">The ItemsControl.</param>
        /// <param name="item">The item that shall be centered.</param>
        public static void ScrollToCenterOfView(ItemsControl itemsControl, FrameworkElement item) {
            // Uses the item itself when it is a ContentPresenter, and otherwise the nearest
            // ContentPresenter ancestor found by UiHelper.TryFindParent.
            var contentPresenter = item as ContentPresenter ??
                                   UiHelper.TryFindParent<ContentPresenter>(item, typeof(ItemsControl));
            // When no ScrollViewer is found, one more attempt is queued at Loaded priority, and
            // the result of that attempt is ignored.
            if (!TryScrollToCenterOfView(itemsControl, contentPresenter)) {
                itemsControl.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                    (Action) (() => TryScrollToCenterOfView(itemsControl, contentPresenter)));
            }
        }

        /// <summary>
        /// Scrolls vertically to the top of the provided <paramref name="item"/> and puts the top in the provided <paramref name="topOffset"/> of the <paramref name="itemsControl"/>.
        /// </summary>
        /// <param name="itemsControl">The ItemsControl.</param>
        /// <param name="item">The item that shall be scrolled to.</param>
        /// <param name="topOffset">The offset</param>
        public static bool ScrollToTopOfView(this ItemsControl itemsControl, FrameworkElement item, double topOffset) {
            var contentPresenter = item as ContentPresenter ??
                                   UiHelper.TryFindParent<ContentPresenter>(item, typeof(ItemsControl));
            // Unlike centring, this path makes no deferred retry. The return value tells the
            // caller whether scrolling was attempted.
            if (!TryGetScrollViewer(itemsControl, out _)) {
                return false;
            }
            
            ScrollIntoViewTop(itemsControl, contentPresenter, topOffset);
            return true;
        }

        private static bool TryScrollToCenterOfView(ItemsControl itemsControl, ContentPresenter contentPresenter) {
            if (!TryGetScrollViewer(itemsControl, out _)) {
                return false;
            }

            ScrollIntoViewVertically(itemsControl, contentPresenter);

            return true;
        }

        private static void ScrollIntoViewVertically(ItemsControl itemsControl, ContentPresenter contentPresenter) {
            if (!TryGetScrollContentPresenter(itemsControl, out var scrollContentPresenter)) {
                return;
            }

            var currentViewSize = contentPresenter.RenderSize;
            // Transforming the centre point into the ScrollContentPresenter's coordinates gives
            // its position relative to the visible area. Adding VerticalOffset then turns it into
            // a position within the whole extent.
            var currentViewCenter = contentPresenter.TransformToAncestor(scrollContentPresenter)
                .Transform(new Point(currentViewSize.Width / 2.0, currentViewSize.Height / 2.0));

            currentViewCenter.Y += scrollContentPresenter.VerticalOffset;
            currentViewCenter.X += scrollContentPresenter.HorizontalOffset;

            var centeringOffsetVertical = CenteringOffset(currentViewCenter.Y, scrollContentPresenter.ViewportHeight,
                scrollContentPresenter.ExtentHeight);

            scrollContentPresenter.SetVerticalOffset(centeringOffsetVertical);
        }

        private static void ScrollIntoViewTop(ItemsControl itemsControl, ContentPresenter contentPresenter, double topOffset) {
            if (!TryGetScrollContentPresenter(itemsControl, out var scrollContentPresenter)) {
                return;
            }

            var currentViewSize = contentPresenter.RenderSize;
            var currentViewTop = contentPresenter.TransformToAncestor(scrollContentPresenter)
                .Transform(new Point(currentViewSize.Width, 0.0));

            currentViewTop.Y += scrollContentPresenter.VerticalOffset;

            var topOffsetVertical = TopOffset(currentViewTop.Y, scrollContentPresenter.ViewportHeight,
                scrollContentPresenter.ExtentHeight, topOffset);

            scrollContentPresenter.SetVerticalOffset(topOffsetVertical);
        }
        
        /// <summary>
        /// Clamps the centre minus half the viewport into the range from 0 to extent minus
        /// viewport. With extent 1000 and viewport 200, a centre of 150 gives 50. A centre of 950
        /// gives 850, clamped to 800. A centre of 50 gives -50, clamped to 0.
        /// </summary>
        private static double CenteringOffset(double center, double viewport, double extent) {
            return Math.Min(extent - viewport, Math.Max(0.0, center - viewport / 2));
        }
        
        /// <summary>
        /// Applies the same clamping to top minus offset. For example, top 500, offset 40, viewport
        /// 200 and extent 1000 give 460.
        /// </summary>
        private static double TopOffset(double top, double viewport, double extent, double offset) {
            return Math.Min(extent - viewport, Math.Max(0.0, top - offset));
        }

        private static bool TryGetScrollViewer(ItemsControl itemsControl, out ScrollViewer scrollViewer) {
            scrollViewer = UiHelper.FindChild<ScrollViewer>(itemsControl);

            return scrollViewer != null;
        }
        
        private static bool TryGetScrollContentPresenter(ItemsControl itemsControl, out ScrollContentPresenter scrollContentPresenter) {
            scrollContentPresenter = UiHelper.FindChild<ScrollContentPresenter>(itemsControl);

            return scrollContentPresenter != null;
        }
    }
}
