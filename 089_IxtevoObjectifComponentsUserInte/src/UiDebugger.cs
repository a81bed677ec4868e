using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    /// <summary>
    /// Represents a class for UI debugging purposes.
    /// </summary>
    public class UiDebugger : DependencyObject
    {
        #region Dependency Properties
        /// <summary>
        /// Identifies the MeasureRenderTime attached property.
        /// </summary>
        /// <remarks>
        /// Usage:
        /// 
        /// Place tracing points around UI elements in XAML:
        /// 
        /// <code>
        /// <local:UiDebugger.MeasureRenderTime>True</local:UiDebugger.MeasureRenderTime>
        /// </code>
        /// </remarks>
        public static readonly DependencyProperty MeasureRenderTimeProperty = DependencyProperty.RegisterAttached("MeasureRenderTime", typeof(bool), typeof(UiDebugger), new FrameworkPropertyMetadata(false, OnMeasureRenderTimeChanged));

        /// <summary>
        /// Identifies the MeasureBindingTime attached property.
        /// </summary>
        /// <remarks>
        /// Usage:
        /// 
        /// Place tracing points around UI elements in XAML:
        /// 
        /// <code>
        /// <local:UiDebugger.MeasureBindingTime>True</local:UiDebugger.MeasureBindingTime>
        /// </code>
        /// </remarks>
        public static readonly DependencyProperty MeasureBindingTimeProperty = DependencyProperty.RegisterAttached("MeasureBindingTime", typeof(bool), typeof(UiDebugger), new FrameworkPropertyMetadata(false, OnMeasureBindingtimeChanged));
        #endregion

        /// <summary>
        /// XAML needs these static Get/Set accessors, named after the attached property, to set it
        /// on elements.
        /// </summary>
        public static bool GetMeasureRenderTime(DependencyObject obj)
        {
            return (bool)obj.GetValue(MeasureRenderTimeProperty);
        }

        public static void SetMeasureRenderTime(DependencyObject obj, bool value)
        {
            obj.SetValue(MeasureRenderTimeProperty, value);
        }

        public static bool GetMeasureBindingTime(DependencyObject obj)
        {
            return (bool)obj.GetValue(MeasureBindingTimeProperty);
        }

        public static void SetMeasureBindingTime(DependencyObject obj, bool value)
        {
            obj.SetValue(MeasureBindingTimeProperty, value);
        }
        
        #region MeasureRenderTime
        /// <summary>
        /// Occurs when the <see cref="MeasureRenderTimeProperty"/> is changed.
        /// </summary>
        /// <param name="d">The sender of the event.</param>
        /// <param name="e">Any sent event arguments.</param>
        private static void OnMeasureRenderTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements react. Other objects accept the value silently.
            if (!(d is FrameworkElement element))
                return;

            // Setting the property back to false starts and stops nothing.
            if ((bool)e.NewValue)
            {
                var stopWatch = new Stopwatch();
                stopWatch.Start();

                // The callback runs only once the dispatcher reaches Loaded priority, after queued
                // work of higher priority such as layout and render. The stopwatch spans that
                // queue for this element.
                element.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
                    {
                        stopWatch.Stop();
                    });
            }
        }

        private static void CompositionTarget_Rendering(object sender, EventArgs e)
        {
        }
        #endregion

        #region MeasureBindingTime
        private static void OnMeasureBindingtimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
    }
}
