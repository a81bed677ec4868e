/*
 * A content control that holds the display state of one step. That state is eight independent
 * boolean flags (disabled, available, working, succeeded, warnings, failed, rolled back,
 * canceled), plus an identifier and a switch for showing it. The class has no logic tying the
 * flags together, so any number of them can be true at once. Callers must keep the flags
 * consistent, and presentation comes from the default style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class StepControl : ContentControl
    {
        /// <summary>
        /// These fields are assigned in the static constructor, which runs before any instance is
        /// created, so the wrappers never see them null.
        /// </summary>
        public static readonly DependencyProperty IsDisabledProperty;
        public static readonly DependencyProperty IsAvailableProperty;
        public static readonly DependencyProperty IsWorkingProperty;
        public static readonly DependencyProperty HasFailedProperty;
        public static readonly DependencyProperty HasSucceededProperty;
        public static readonly DependencyProperty HasWarningsProperty;
        public static readonly DependencyProperty IsRolledBackProperty;
        public static readonly DependencyProperty IsCanceledProperty;
        public static readonly DependencyProperty StepIdentifierProperty;
        public static readonly DependencyProperty ShowStepIdentifierProperty;

        /// <summary>
        /// These wrappers have no validation or callbacks. Bindings and styles go straight to the
        /// dependency properties, so logic added in a wrapper would be bypassed.
        /// </summary>
        public bool IsDisabled
        {
            get { return (bool)GetValue(IsDisabledProperty); }
            set { SetValue(IsDisabledProperty, value); }
        }

        public bool IsAvailable
        {
            get { return (bool)GetValue(IsAvailableProperty); }
            set { SetValue(IsAvailableProperty, value); }
        }

        public bool IsWorking
        {
            get { return (bool)GetValue(IsWorkingProperty); }
            set { SetValue(IsWorkingProperty, value); }
        }

        public bool HasSucceeded
        {
            get { return (bool)GetValue(HasSucceededProperty); }
            set { SetValue(HasSucceededProperty, value); }
        }

        public bool HasWarnings
        {
            get { return (bool)GetValue(HasWarningsProperty); }
            set { SetValue(HasWarningsProperty, value); }
        }

        public bool HasFailed
        {
            get { return (bool)GetValue(HasFailedProperty); }
            set { SetValue(HasFailedProperty, value); }
        }

        public bool IsRolledBack
        {
            get { return (bool)GetValue(IsRolledBackProperty); }
            set { SetValue(IsRolledBackProperty, value); }
        }

        public bool IsCanceled
        {
            get { return (bool)GetValue(IsCanceledProperty); }
            set { SetValue(IsCanceledProperty, value); }
        }

        /// <summary>
        /// Typed as object, so a number, text or element can serve as the identifier.
        /// </summary>
        public object StepIdentifier
        {
            get { return GetValue(StepIdentifierProperty); }
            set { SetValue(StepIdentifierProperty, value); }
        }

        public bool ShowStepIdentifier
        {
            get { return (bool)GetValue(ShowStepIdentifierProperty); }
            set { SetValue(ShowStepIdentifierProperty, value); }
        }

        static StepControl()
        {
            // None of these registrations has a change callback or a metadata flag such as
            // AffectsRender. Setting a flag only changes the stored value that styles and bindings
            // read.
            IsDisabledProperty = DependencyProperty.Register("IsDisabled", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            IsAvailableProperty = DependencyProperty.Register("IsAvailable", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            IsWorkingProperty = DependencyProperty.Register("IsWorking", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            HasFailedProperty = DependencyProperty.Register("HasFailed", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            HasSucceededProperty = DependencyProperty.Register("HasSucceeded", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            HasWarningsProperty = DependencyProperty.Register("HasWarnings", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            IsRolledBackProperty = DependencyProperty.Register("IsRolledBack", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            IsCanceledProperty = DependencyProperty.Register("IsCanceled", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(false));
            // The default is an empty string rather than null, so an unset identifier still has a
            // text value.
            StepIdentifierProperty = DependencyProperty.Register("StepIdentifier", typeof(object), typeof(StepControl), new FrameworkPropertyMetadata(string.Empty));
            // The identifier is shown by default; this is the only property here that starts as
            // true.
            ShowStepIdentifierProperty = DependencyProperty.Register("ShowStepIdentifier", typeof(bool), typeof(StepControl), new FrameworkPropertyMetadata(true));

            // With this key, WPF looks up a style keyed by StepControl in the theme resources
            // instead of using the ContentControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StepControl), new FrameworkPropertyMetadata(typeof(StepControl)));
        }
    }
}
