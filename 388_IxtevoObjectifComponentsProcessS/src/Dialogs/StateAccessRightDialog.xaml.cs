namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Windows;

    /// <summary>
    /// A <see cref="Window"/> to edit the access rights of a state.
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry - Reviewed.
    public partial class StateAccessRightDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateAccessRightDialog"/> class.
        /// </summary>
        public StateAccessRightDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Save and close the dialog.
        /// </summary>
        /// <param name="sender"><see cref="object"/>.</param>
        /// <param name="e"><see cref="RoutedEventArgs"/>.</param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true, so no explicit Close call is needed here.
            DialogResult = true;
        }
    }
}
