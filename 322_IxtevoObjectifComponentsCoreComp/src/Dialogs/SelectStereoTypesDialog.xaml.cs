/*
 * Lets the user pick stereotypes, with a SelectStereoTypesDialogModel as DataContext that rechecks
 * validity whenever the tree's selected items change. OK closes the window with a true result
 * without any check of its own.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A dialog to select stereotypes. 
    /// </summary>
    public partial class SelectStereoTypesDialog : Window
    {
        #region constructor
        /// <summary>
        /// Constructor for <see cref="SelectStereoTypesDialog"/>.
        /// </summary>
        public SelectStereoTypesDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region event handler 

        private void SelectStereoTypesDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // After loading, the height is fixed at 760 and SizeToContent is switched to Manual,
            // so later content changes no longer resize the window.
            Height = 760;
            SizeToContent = SizeToContent.Manual;
        }
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion

        #region helpers
        private SelectStereoTypesDialogModel DialogModel => (SelectStereoTypesDialogModel)DataContext;
        private void ElementTree_SelectedItemsChanged(object sender,
            SelectedItemsChangedEventArgs e)
        {
            DialogModel.ForceValidityCheck();
        }

        #endregion
    }
}
