/*
 * Lets bindings read an element's rendered size through ordinary attached properties. Setting
 * ObserveSize to true subscribes to the element's SizeChanged event. Each size change then copies
 * ActualWidth and ActualHeight into ObservedWidth and ObservedHeight. Setting it to false
 * unsubscribes. Until the first size change after subscribing, the observed values keep their
 * default of 0.0.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public class SizeObserver : DependencyObject
    {
        /// <summary>
        /// Because the change callback runs only when the value actually changes, setting true
        /// repeatedly does not add the handler more than once.
        /// </summary>
        public static readonly DependencyProperty ObserveSizeProperty =
            DependencyProperty.RegisterAttached("ObserveSize", typeof (bool), typeof (SizeObserver),
                                                new UIPropertyMetadata(false, OnObserveSizeChanged));

        /// <summary>
        /// Written only by OnSizeChanged on the element whose size changed.
        /// </summary>
        public static readonly DependencyProperty ObservedWidthProperty =
            DependencyProperty.RegisterAttached("ObservedWidth", typeof (double), typeof (SizeObserver),
                                                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ObservedHeightProperty =
            DependencyProperty.RegisterAttached("ObservedHeight", typeof (double), typeof (SizeObserver),
                                                new UIPropertyMetadata(0.0));

        public static bool GetObserveSize(FrameworkElement elem)
        {
            return (bool) elem.GetValue(ObserveSizeProperty);
        }

        public static void SetObserveSize(FrameworkElement elem, bool value)
        {
            elem.SetValue(ObserveSizeProperty, value);
        }

        public static double GetObservedWidth(DependencyObject obj)
        {
            return (double) obj.GetValue(ObservedWidthProperty);
        }

        public static void SetObservedWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ObservedWidthProperty, value);
        }

        public static double GetObservedHeight(DependencyObject obj)
        {
            return (double) obj.GetValue(ObservedHeightProperty);
        }

        public static void SetObservedHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ObservedHeightProperty, value);
        }

        static void OnObserveSizeChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements raise SizeChanged, so the property has no effect on other
            // objects.
            var targetElement = depObj as FrameworkElement;
            if (targetElement == null) return;

            if (!(e.NewValue is bool)) return;

            if ((bool) e.NewValue)
            {
                // Subscribe to the element's SizeChanged event, so we
                // can update the observed width and height each time
                // the contained control changes its size.
                targetElement.SizeChanged += OnSizeChanged;
            }
            else
            {
                // Don't update the size for this FrameworkElement anymore
                targetElement.SizeChanged -= OnSizeChanged;
            }
        }

        /// <summary>
        /// The handler takes RoutedEventArgs, which SizeChangedEventArgs derives from, so it can be
        /// attached to SizeChanged directly.
        /// </summary>
        static void OnSizeChanged(object sender, RoutedEventArgs e)
        {
            // This event may have been raised from this element's parent. 
            // In this case it is not the event from the child changed size.

            if (sender != e.OriginalSource) return;

            var originalSourceElement = e.OriginalSource as FrameworkElement;

            if (null == originalSourceElement) return;

            // Both values are written from the same layout result, so the width and height stay
            // consistent with each other.
            SetObservedWidth(originalSourceElement, originalSourceElement.ActualWidth);
            SetObservedHeight(originalSourceElement, originalSourceElement.ActualHeight);
        }
    }
}
