/*
 * A user control for one named access right with a selected flag; clicking the entry (wired from
 * markup to ToggleCheckbox) flips the inner check box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    /// <summary>
    /// Interaction logic for ElementAccessRightEntryControl.xaml
    /// </summary>
    public partial class ElementAccessRightEntryControl : UserControl
    {
        public static readonly DependencyProperty RightNameProperty =
            DependencyProperty.Register(
                nameof(RightName),
                typeof(string),
                typeof(ElementAccessRightEntryControl));

        /// <summary>
        /// No metadata, so IsRightSelected starts false.
        /// </summary>
        public static readonly DependencyProperty IsRightSelectedProperty =
            DependencyProperty.Register(
                nameof(IsRightSelected),
                typeof(bool),
                typeof(ElementAccessRightEntryControl));

        public ElementAccessRightEntryControl()
        {
            InitializeComponent();
        }

        public string RightName
        {
            get => (string)GetValue(RightNameProperty);
            set => SetValue(RightNameProperty, value);
        }

        public bool IsRightSelected
        {
            get => (bool)GetValue(IsRightSelectedProperty);
            set => SetValue(IsRightSelectedProperty, value);
        }

        /// <summary>
        /// Inverts the check box's nullable IsChecked; negating a null bool? stays null, so an
        /// indeterminate box is not changed by a click.
        /// </summary>
        private void ToggleCheckbox(object sender, MouseButtonEventArgs e)
        {
            IsRightSelectedCheckBox.IsChecked = !IsRightSelectedCheckBox.IsChecked;
        }
    }
}
