namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for EmployeeDataAuthorizationDialog.xaml
    /// </summary>
    public partial class EmployeeDataAuthorizationDialog : Window
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeDataAuthorizationDialog"/> class.
        /// </summary>
        public EmployeeDataAuthorizationDialog()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when [ok].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes the window, and ShowDialog then returns true to
            // the caller, which reads that as confirmation of the authorization.
            this.DialogResult = true;
        }
        #endregion
    }
}
