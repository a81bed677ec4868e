/*
 * Code-behind for a dialog that closes with a true result on OK. Each selection change in the
 * element tree makes the model bound to the tree grid re-run its validity check.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class ChooseAvailableProfilesDialog
    {
        public ChooseAvailableProfilesDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true ;
        }

        public void ElementTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DialogModel.ForceValidityCheck();
        }

        /// <summary>
        /// The model comes from ElementTreeGrid's DataContext, not the window's, and the cast
        /// throws if another type is bound there.
        /// </summary>
        private AssignableProfilesDialogModel DialogModel => (AssignableProfilesDialogModel) ElementTreeGrid.DataContext;
    }
}
