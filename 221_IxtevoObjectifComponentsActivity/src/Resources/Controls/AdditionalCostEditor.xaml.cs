/*
 * Code-behind for a XAML-defined editor that adds two bindable dependency properties to the
 * generated partial class: a ReadOnly flag and a RoutedUICommand named AddAdditionalCostCommand.
 * Neither is read here, so their effect comes from whatever the markup binds to them.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class AdditionalCostEditor
    {
        /// <summary>
        /// Defaults to false when no local, style or binding value is set.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty
            = DependencyProperty.Register(
                "ReadOnly",
                typeof(bool),
                typeof(AdditionalCostEditor), 
                new UIPropertyMetadata(false));

        public bool ReadOnly
        {
            get
            {                
                return (bool)GetValue(ReadOnlyProperty);                
            }
            set
            {
                SetValue(ReadOnlyProperty, value);                
            }
        }


        /// <summary>
        /// Defaults to null until a host sets or binds a command.
        /// </summary>
        public static readonly DependencyProperty AddAdditionalCostCommandProperty
            = DependencyProperty.Register(
                "AddAdditionalCostCommand",
                typeof(RoutedUICommand),
                typeof(AdditionalCostEditor),
                new UIPropertyMetadata(null));

        public RoutedUICommand AddAdditionalCostCommand
        {
            get
            {
                return (RoutedUICommand)GetValue(AddAdditionalCostCommandProperty);
            }
            set
            {
                SetValue(AddAdditionalCostCommandProperty, value);
            }
        }


        public AdditionalCostEditor()
        {
            // Loads the associated markup and connects its named elements. It must run before any
            // field for a named element is used.
            InitializeComponent();
        }
    }
}
