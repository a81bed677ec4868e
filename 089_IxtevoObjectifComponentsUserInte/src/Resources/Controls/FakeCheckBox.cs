/*
 * Content control that holds check-box state (checked, unchecked and, when three-state,
 * indeterminate) but defines no click or toggle handling of its own. The static constructor wires
 * up its two properties and default style before any instance exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class FakeCheckBox : ContentControl
    {
        public static readonly DependencyProperty IsCheckedProperty;
        public static readonly DependencyProperty IsThreeStateProperty;

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsThreeState
        {
            get { return (bool)GetValue(IsThreeStateProperty); }
            set { SetValue(IsThreeStateProperty, value); }
        }

        static FakeCheckBox()
        {
            // Shares ToggleButton's properties. IsChecked is bool? as there, so null stands for
            // the indeterminate state.
            IsCheckedProperty = ToggleButton.IsCheckedProperty.AddOwner(typeof(FakeCheckBox), new FrameworkPropertyMetadata(false));
            // AddOwner reuses ToggleButton's registered properties rather than new ones, with
            // false as this owner's default for both.
            IsThreeStateProperty = ToggleButton.IsThreeStateProperty.AddOwner(typeof(FakeCheckBox), new FrameworkPropertyMetadata(false));

            // Makes WPF look up a theme style keyed by FakeCheckBox itself for the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FakeCheckBox), new FrameworkPropertyMetadata(typeof(FakeCheckBox)));
        }
    }
}
