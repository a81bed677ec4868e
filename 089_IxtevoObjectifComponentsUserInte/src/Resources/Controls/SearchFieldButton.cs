/*
 * Makes a ToggleButton toggle only when the left press lands on one of two named template Borders,
 * PART_ButtonContent or PART_ActiveButtonArea. A preview mouse handler records in CloseLock
 * whether the press missed them, and OnToggle skips toggling while CloseLock is true. When the
 * button becomes checked, focus moves to an ExtendedTextBox found inside Content. Any change of
 * IsEnabled unchecks the button and clears the lock. IsOpen and the two tooltip texts are stored
 * here but not read by this class.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Provides a template for a toggle button for usages as a search field.
    /// </summary>
    public class SearchFieldButton : ToggleButton
    {
        /// <summary>
        /// Identifies the IsOpen dependency property. 
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(SearchFieldButton), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Written on every left press by OnPreviewMouseLeftButtonDown and read by OnToggle. It
        /// keeps its last value until the next press or an IsEnabled change.
        /// </summary>
        public static readonly DependencyProperty CloseLockProperty = DependencyProperty.Register("CloseLock", typeof(bool), typeof(SearchFieldButton), new PropertyMetadata(false));


        public static readonly DependencyProperty OpenedToolTipProperty = DependencyProperty.Register("OpenedToolTip",
                                                                                                  typeof(string),
                                                                                                  typeof(SearchFieldButton),
                                                                                                  new PropertyMetadata(
                                                                                                      string.Empty));


        public static readonly DependencyProperty ClosedToolTipProperty = DependencyProperty.Register("ClosedToolTip",
                                                                         typeof(string),
                                                                         typeof(SearchFieldButton),
                                                                         new PropertyMetadata(
                                                                             string.Empty));

        /// <summary>
        /// If set to true then the button won't be closed when clicking on it
        /// </summary>
        public bool CloseLock
        {
            get => (bool)GetValue(CloseLockProperty);
            set => SetValue(CloseLockProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public string OpenedToolTip
        {
            get => (string)GetValue(OpenedToolTipProperty);
            set => SetValue(OpenedToolTipProperty, value);
        }

        public string ClosedToolTip
        {
            get => (string)GetValue(ClosedToolTipProperty);
            set => SetValue(ClosedToolTipProperty, value);
        }


        /// <summary>
        /// Points the default style key at this type, so the theme style defined for
        /// SearchFieldButton applies instead of the ToggleButton style.
        /// </summary>
        static SearchFieldButton()
        {
            // override default style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchFieldButton), new FrameworkPropertyMetadata(typeof(SearchFieldButton)));
        }


        /// <summary>
        /// Subscriptions are made here rather than in the constructor, after the template has been
        /// applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            IsEnabledChanged += OnIsEnabledChanged;
        }

        /// <summary>
        /// Runs on both enabling and disabling. Each time it leaves the button unchecked and
        /// unlocked, so it starts closed after an enable change.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is SearchFieldButton searchFieldButton))
            {
                return;
            }
            //Reset Buttonstate
            searchFieldButton.SetValue(ToggleButton.IsCheckedProperty, false);
            SetValue(CloseLockProperty, false);
        }


        /// <summary>
        ///  Handles the MouseLeftButtonDown-Event
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is SearchFieldButton searchFieldButton))
            {
                return;
            }
            
            // A direct hit on a named Border is accepted as is; any other source is resolved by
            // asking UiHelper.TryFindParent for a Border with one of the names.
            var originalSource = e.OriginalSource as Border;
            var borderNames = new List<string>
            {
                "PART_ButtonContent",
                "PART_ActiveButtonArea"
            };
            if (originalSource == null || !borderNames.Contains(originalSource.Name))
            {
                originalSource = UiHelper.TryFindParent<Border>((DependencyObject)e.OriginalSource, borderNames);
            }
            // The preview event fires before the button handles the press, so CloseLock is set
            // before OnToggle runs. With no matching Border it is true, and a press elsewhere,
            // e.g. on the open field's content, leaves the state unchanged.
            SetValue(CloseLockProperty, originalSource == null);
        }

        protected override void OnToggle()
        {
            // The lock blocks toggling in both directions, including a keyboard toggle made while
            // it is still set from the last press.
            if (CloseLock)
            {
                return;
            }

            base.OnToggle();
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            // Only a real true value continues; unchecking or an indeterminate null state skips
            // the focus step.
            if (!IsChecked.HasValue || !IsChecked.Value)
            {
                return;
            }
            // If Content is not a DependencyObject the search receives null. When no
            // ExtendedTextBox is found, focus is left unchanged.
            var child1 = UiHelper.FindVisualChild<ExtendedTextBox>(Content as DependencyObject);
            if (child1 == null)
            {
                return;
            }
            FocusHelper.Focus(child1);
        }
    }
}
