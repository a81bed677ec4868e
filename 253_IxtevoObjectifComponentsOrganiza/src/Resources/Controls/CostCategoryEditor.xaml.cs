/*
 * A user control that registers two dependency properties, ReadOnly and AddCostCategoryCommand, so
 * XAML can bind or style them, and wraps each in a CLR property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for CostCategoryEditor.xaml
    /// </summary>
    public partial class CostCategoryEditor
    {
        /// <summary>
        /// Defaults to false, so the editor is editable unless this is set.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly",
            typeof(bool),
            typeof(CostCategoryEditor),
            new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to null until a command is assigned.
        /// </summary>
        public static readonly DependencyProperty AddCostCategoryCommandProperty = DependencyProperty.Register("AddCostCategoryCommand",
            typeof (RoutedUICommand),
            typeof (CostCategoryEditor),
            new UIPropertyMetadata(null));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue. Bindings and styles set the
        /// dependency property directly and skip this setter, so logic added here would not run for
        /// them.
        /// </summary>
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

        public RoutedUICommand AddCostCategoryCommand
        {
            get
            {
                return (RoutedUICommand)GetValue(AddCostCategoryCommandProperty);
            }

            set
            {
                SetValue(AddCostCategoryCommandProperty, value);
            }
        }

        public CostCategoryEditor()
        {
            InitializeComponent();
        }
    }
}
