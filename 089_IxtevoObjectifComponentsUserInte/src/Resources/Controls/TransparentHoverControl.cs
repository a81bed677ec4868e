/*
 * A ToggleButton that shows parts of its template by fading their opacity on hover.
 * OnApplyTemplate finds the PART_Background and PART_HideableContent parts and sets both to
 * opacity 0 at once. Mouse enter fades them to 1 and mouse leave fades them back to 0, each over
 * 0.4 s. A click flips StaysOpenOnClick instead of toggling, and while StaysOpenOnClick is true,
 * mouse leave keeps the parts shown. IsChecked is bound to IsOpen, and the mouse handlers set
 * IsChecked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    [TemplatePart(Name = "PART_Background", Type = typeof(Border))]
    [TemplatePart(Name = "PART_HideableContent", Type = typeof(Grid))]
    public class TransparentHoverControl : ToggleButton
    {
        /// <summary>
        /// Shares TransparentButton's FadeInOnHover property, with this type's own default of
        /// false.
        /// </summary>
        public static readonly DependencyProperty FadeInOnHoverProperty =
            TransparentButton.FadeInOnHoverProperty.AddOwner(typeof(TransparentHoverControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(TransparentHoverControl), new PropertyMetadata(false));

        public static readonly DependencyProperty StaysOpenOnClickProperty =
            DependencyProperty.Register("StaysOpenOnClick", typeof(bool), typeof(TransparentHoverControl), new PropertyMetadata(false));

        public static readonly DependencyProperty HideableContentProperty =
            DependencyProperty.Register("HideableContent", typeof(FrameworkElement), typeof(TransparentHoverControl),
                new UIPropertyMetadata(null));

        /// <summary>
        /// May be null when the template lacks the part; animating a null target is then skipped.
        /// </summary>
        private Border _background;
        private Grid _hideableContent;

        public bool FadeInOnHover
        {
            get { return (bool)GetValue(FadeInOnHoverProperty); }
            set { SetValue(FadeInOnHoverProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool StaysOpenOnClick
        {
            get { return (bool)GetValue(StaysOpenOnClickProperty); }
            set { SetValue(StaysOpenOnClickProperty, value); }
        }

        public FrameworkElement HideableContent
        {
            get { return (FrameworkElement)GetValue(HideableContentProperty); }
            set { SetValue(HideableContentProperty, value); }
        }

        static TransparentHoverControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TransparentHoverControl),
                new FrameworkPropertyMetadata(typeof(TransparentHoverControl)));
        }

        public TransparentHoverControl() : base()
        {
            Binding ipcb = new Binding("IsOpen");
            ipcb.Source = this;

            SetBinding(IsCheckedProperty, ipcb);
            MouseEnter += OnControlMouseEnter;
            MouseLeave += OnControlMouseLeave;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as casts give null when a part is absent or of another type, and
            // AnimatePropertyTo then skips that target.
            _background = GetTemplateChild("PART_Background") as Border;
            _hideableContent = GetTemplateChild("PART_HideableContent") as Grid;

            // Hiding with a zero-second animation makes the parts invisible from the first render,
            // rather than showing them until the first hover.
            Hide(_background);
            Hide(_hideableContent);
        }

        private void OnControlMouseEnter(object sender, MouseEventArgs e)
        {
            var control = sender as TransparentHoverControl;
            if (control == null)
            {
                return;
            }

            control.IsChecked = true;
            control.FadeIn(_hideableContent);
            control.FadeIn(_background);
        }

        private void OnControlMouseLeave(object sender, MouseEventArgs e)
        {
            var control = sender as TransparentHoverControl;
            if (control == null)
            {
                return;
            }

            // With StaysOpenOnClick true, leaving keeps IsChecked true and the parts visible. The
            // next click clears the flag, but the parts fade out only on a later mouse leave.
            if (StaysOpenOnClick)
            {
                return;
            }

            control.IsChecked = false;
            control.FadeOut(_background);
            control.FadeOut(_hideableContent);
        }

        private void Hide(DependencyObject dependencyObject)
        {
            AnimatePropertyTo(dependencyObject, 0, "Opacity", 0);
        }

        private void FadeIn(DependencyObject dependencyObject)
        {
            AnimatePropertyTo(dependencyObject, 1, "Opacity", 0.4);
        }

        private void FadeOut(DependencyObject dependencyObject)
        {
            AnimatePropertyTo(dependencyObject, 0, "Opacity", 0.4);
        }

        /// <summary>
        /// Base OnClick is not called, so clicking never toggles IsChecked; it only flips whether
        /// the parts stay visible after the pointer leaves. Example: hover, click, then leave, and
        /// the parts remain at opacity 1.
        /// </summary>
        protected override void OnClick()
        {
            StaysOpenOnClick = !StaysOpenOnClick;
        }

        /// <summary>
        /// Builds and starts a new storyboard for one DoubleAnimation on the named property. Only
        /// To is set, so each animation starts from the current value: leaving halfway through a
        /// fade-in turns back from the opacity reached, say 0.5, instead of jumping to 1. The new
        /// storyboard takes over the property from any earlier one on the same target.
        /// </summary>
        private void AnimatePropertyTo(DependencyObject target, double targetValue, string propertyName, double seconds)
        {
            if (target == null)
            {
                return;
            }
            var animation = new DoubleAnimation
            {
                To = targetValue,
                Duration = TimeSpan.FromSeconds(seconds)
            };

            var storyboard = new Storyboard();
            storyboard.Duration = TimeSpan.FromSeconds(seconds);
            storyboard.Children.Add(animation);
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(propertyName));
            storyboard.Begin();
        }
    }
}
