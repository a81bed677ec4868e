using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A dialog to select multiple users with relative workload to assign or remove them from a resource in a meassure activity plan.
    /// </summary>
    public partial class SelectProjectUsersWithRelativeWorkloadDialog : Window
    {
        #region constructor
        /// <summary>
        /// Constructor for <see cref="SelectProjectUsersWithRelativeWorkloadDialog"/>.
        /// </summary>
        public SelectProjectUsersWithRelativeWorkloadDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region event handler
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // OK always closes with a true result; no check is made on the chosen users or
            // workloads.
            DialogResult = true;
        }

        private void UsersDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Both logical and keyboard focus are set so the grid can take key input immediately,
            // without a first click.
            if (sender is ElementTreeGrid grid)
            {
                grid.Focus();
                Keyboard.Focus(grid);
            }
        }
        #endregion
    }
}
