/*
 * Attached properties that adjust a Window. Turning WindowHelperEnabled on records in
 * IsGlassRenderingAllowed whether the hardware rendering tier and desktop glass permit glass
 * effects. The rendering tier is cached in one static field shared by all windows.
 * ResetResizeToContent hooks the window's Loaded event; the handler switches off SizeToContent
 * and, when KeepMinWidthAndHeightSettings is false, pins the minimum size to the size the window
 * loaded at.
 */
using System.Windows;
using System.Windows.Media;
using Key = System.Windows.Input.Key;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    /// <summary>
    /// Holds a color together with a count.
    /// </summary>
    public class ColorFrequency
    {
        public Color Color { get; set; }
        public int Frequency { get; set; }
    }

    public class WindowHelper : DependencyObject
    {
        /// <summary>
        /// A value of -1 means the tier has not been read yet; it is read once and reused for every
        /// window.
        /// </summary>
        private static int _renderingTier = -1;

        public static readonly DependencyProperty WindowHelperEnabledProperty = DependencyProperty.RegisterAttached(
            "WindowHelperEnabled", typeof(bool), typeof(WindowHelper),
            new FrameworkPropertyMetadata(false, OnWindowHelperEnabledPropertyChanged));

        /// <summary>
        /// Defaults to true, so the Loaded handler leaves MinWidth and MinHeight untouched unless
        /// this is set to false.
        /// </summary>
        public static readonly DependencyProperty KeepMinWidthAndHeightSettingsProperty =
            DependencyProperty.RegisterAttached("KeepMinWidthAndHeightSettings", typeof(bool), typeof(WindowHelper),
                new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ResetResizeToContentProperty = DependencyProperty.RegisterAttached(
            "ResetResizeToContent", typeof(bool), typeof(WindowHelper),
            new FrameworkPropertyMetadata(false, OnResetResizeToContentPropertyChanged));

        /// <summary>
        /// Defaults to true; its setter is private, so only the WindowHelperEnabled callback writes
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsGlassRenderingAllowedProperty = DependencyProperty.RegisterAttached(
            "IsGlassRenderingAllowed", typeof(bool), typeof(WindowHelper), new FrameworkPropertyMetadata(true));

        public static bool GetWindowHelperEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(WindowHelperEnabledProperty);
        }

        public static void SetWindowHelperEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(WindowHelperEnabledProperty, value);
        }

        public static bool GetResetResizeToContent(DependencyObject obj)
        {
            return (bool)obj.GetValue(ResetResizeToContentProperty);
        }

        public static void SetResetResizeToContent(DependencyObject obj, bool value)
        {
            obj.SetValue(ResetResizeToContentProperty, value);
        }

        public static bool GetKeepMinWidthAndHeightSettings(DependencyObject obj)
        {
            return (bool)obj.GetValue(KeepMinWidthAndHeightSettingsProperty);
        }

        public static void SetKeepMinWidthAndHeightSettings(DependencyObject obj, bool value)
        {
            obj.SetValue(KeepMinWidthAndHeightSettingsProperty, value);
        }

        public static bool GetIsGlassRenderingAllowed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsGlassRenderingAllowedProperty);
        }

        private static void SetIsGlassRenderingAllowed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsGlassRenderingAllowedProperty, value);
        }

        public static void OnWindowHelperEnabledPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            // Runs on any change, including a change to false, and ignores targets that are not
            // windows.
            if (dependencyObject is Window window)
            {
                SetIsGlassRenderingAllowed(window, GetGlassRenderingCapability());
            }
        }

        public static void OnResetResizeToContentPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            var window = dependencyObject as Window;

            // WPF calls this only when the value actually changes, so setting true twice does not
            // subscribe the handler twice.
            if ((bool)e.NewValue && window != null)
                window.Loaded += OnWindowLoadedEvent;

            if (!(bool)e.NewValue && window != null)
                window.Loaded -= OnWindowLoadedEvent;
        }

        private static void OnWindowLoadedEvent(object sender, RoutedEventArgs e)
        {
            if (sender is Window window)
            {
                // After the first layout, the window keeps its content-derived size but no longer
                // resizes to follow its content.
                window.SizeToContent = SizeToContent.Manual;
                window.InvalidateVisual();

                if (!GetKeepMinWidthAndHeightSettings(sender as DependencyObject))
                {
                    // For example, a window that loads at 640x480 cannot afterwards be shrunk
                    // below 640x480.
                    window.MinHeight = window.ActualHeight;
                    window.MinWidth = window.ActualWidth;
                }
            }
        }

        private static bool GetGlassRenderingCapability()
        {
            if (_renderingTier == -1)
            {
                // The tier is stored in the high word, so 0x00020000 >> 16 gives tier 2.
                _renderingTier = RenderCapability.Tier >> 16;
            }

            // The tier is cached, but IsGlassEnabled is read again on every call.
            return _renderingTier > 0 && SystemParameters.IsGlassEnabled;
        }
    }
}
