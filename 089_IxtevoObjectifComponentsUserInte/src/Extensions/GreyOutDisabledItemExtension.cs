/*
 * Greys out a Shape or Control while it is disabled by swapping its Fill (Shape) or Background
 * (Control) for a grey brush, and puts the earlier brush back once it is enabled again. Turning
 * the attached GreyOutIfDisabled on records the current brush, hooks IsEnabledChanged and greys
 * the element at once if it is already disabled. From then on the IsEnabledChanged handler
 * switches between the recorded brush and the grey brush. All state lives in attached properties
 * on each element, so elements share nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Extension that allows to grey out (change the Brush in Background of a Shape or Control) if
    /// the Control with the extension is disabled (IsEnabled=false) in addition. So controls
    /// can be greyed out even if their childern are disabled. The color of the greyed out 
    /// element can be set.
    /// !Notice that for Shapes the attached property Shape.Fill is changed instead of the property Shape.Background to grey it out!
    /// </summary>
    public class GreyOutDisabledItemExtension : FrameworkElement
    {
        /// <summary>
        /// Brush shown while the element is disabled; if it is still null when GreyOutIfDisabled is
        /// turned on, it is filled from an application resource.
        /// </summary>
        public static readonly DependencyProperty GreyedOutBrushProperty =
            DependencyProperty.RegisterAttached("GreyedOutBrush", typeof(Brush), typeof(GreyOutDisabledItemExtension),
                new PropertyMetadata(null));
        /// <summary>
        /// Only the change callback of this property wires the element, so setting it has an effect
        /// only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty GreyOutIfDisabledProperty = DependencyProperty.RegisterAttached("GreyOutIfDisabled",
                      typeof(bool), typeof(GreyOutDisabledItemExtension), new PropertyMetadata(false, OnGreyOutIfDisabledChanged));
        /// <summary>
        /// Fill or Background captured when the behaviour is switched on, and restored each time
        /// the element becomes enabled again.
        /// </summary>
        public static readonly DependencyProperty OriginalBackgroundBrushProperty = DependencyProperty.RegisterAttached("OriginalBackgroundBrush",
                    typeof(Brush), typeof(GreyOutDisabledItemExtension), new PropertyMetadata(null));


        public static bool GetGreyOutIfDisabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(GreyOutIfDisabledProperty);
        }

        public static void SetGreyOutIfDisabled(DependencyObject obj, bool value)
        {
            obj.SetValue(GreyOutIfDisabledProperty, value);
        }

        public static Brush GetGreyedOutBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(GreyedOutBrushProperty);
        }

        public static void SetGreyedOutBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(GreyedOutBrushProperty, value);
        }

        public static Brush GetOriginalBackgroundBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(OriginalBackgroundBrushProperty);
        }

        public static void SetOriginalBackgroundBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(OriginalBackgroundBrushProperty, value);
        }

        private static void OnGreyOutIfDisabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing happens without a running Application, because the fallback brush is looked
            // up in its resources.
            if (!(sender is FrameworkElement frameworkElement) || Application.Current is null) return;
            // Unhooking first keeps the handler attached at most once, however often the property
            // is set to true.
            frameworkElement.IsEnabledChanged -= OnGreyOutDisabledItemExtensionIsEnabledPropertyChanged;
            if (!(bool)e.NewValue) return;
            // A brush set by the caller wins; TryFindResource yields null for a missing key, and
            // the as cast yields null for a non-brush, so the brush can stay null.
            if (frameworkElement.GetValue(GreyedOutBrushProperty) is null)
                frameworkElement.SetValue(GreyedOutBrushProperty, Application.Current.TryFindResource(Brushes.LightGrayThreeColorBrush) as Brush);
            // Hooked before IsEnabled is rebound below, so later IsEnabled changes, including any
            // caused by that binding, go through the handler.
            frameworkElement.IsEnabledChanged += OnGreyOutDisabledItemExtensionIsEnabledPropertyChanged;
            // we don`t change Shape.Background, but Shape.Fill
            if (sender is Shape)
                frameworkElement.SetValue(OriginalBackgroundBrushProperty, frameworkElement.GetValue(Shape.FillProperty));
            else if (sender is Control)
                frameworkElement.SetValue(OriginalBackgroundBrushProperty, frameworkElement.GetValue(Control.BackgroundProperty));
            // The brush was stored above before any greying, so it is the one to restore;
            // IsEnabled is then bound with TemplatedParent as the relative source.
            System.Windows.Data.Binding binding = new()
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent
            };
            frameworkElement.SetBinding(UIElement.IsEnabledProperty, binding);
            // IsEnabledChanged fires only on a change, so an element that is already disabled here
            // is greyed directly.
            if (frameworkElement.IsEnabled) return;


            // we don`t change Shape.Background, but Shape.Fill
            if (sender is Shape)
                frameworkElement.SetValue(Shape.FillProperty, frameworkElement.GetValue(GreyedOutBrushProperty));
            else if (sender is Control)
                frameworkElement.SetValue(Control.BackgroundProperty, frameworkElement.GetValue(GreyedOutBrushProperty));
        }

        private static void OnGreyOutDisabledItemExtensionIsEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not FrameworkElement frameworkElement) return;
            // Enabled puts back the brush captured at switch-on, disabled applies the grey brush;
            // a FrameworkElement that is neither Shape nor Control is left untouched.
            if ((bool)e.NewValue)
            {
                if ((bool)e.NewValue)
                    // we don`t change Shape.Background, but Shape.Fill
                    if (sender is Shape)
                        frameworkElement.SetValue(Shape.FillProperty, frameworkElement.GetValue(OriginalBackgroundBrushProperty));
                    else if (sender is Control)
                        frameworkElement.SetValue(Control.BackgroundProperty, frameworkElement.GetValue(OriginalBackgroundBrushProperty));
            }
            else
                // we don`t change Shape.Background, but Shape.Fill
                if (sender is Shape)
                frameworkElement.SetValue(Shape.FillProperty, frameworkElement.GetValue(GreyedOutBrushProperty));
            else if (sender is Control)
                frameworkElement.SetValue(Control.BackgroundProperty, frameworkElement.GetValue(GreyedOutBrushProperty));
        }
    }
}
